/*
 * Yields a copy, a mutable form, or a serializable form whose ToSemantic returns the mutable type.
 */
namespace Ranorex.Core.Remote.Infra
{
    internal interface ISemanticData<TSemantic, TMutableSemantic, TSerializable> where TSerializable : ISerializable<TMutableSemantic>
    {
        TSemantic Copy();
        TSerializable ToSerializable();
        TMutableSemantic ToMutable();
    }
}
