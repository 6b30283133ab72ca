/*
 * Serialized form that converts back to its semantic type through ToSemantic.
 */
namespace Ranorex.Core.Remote.Infra
{
    internal interface ISerializable<TSemantic>
    {
        TSemantic ToSemantic();
    }
}
