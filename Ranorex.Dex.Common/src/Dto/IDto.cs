/*
 * Immutable DTOs convert to plain and mutable forms; mutables reload through CopyFrom.
 */
namespace Ranorex.Dex.Common.Dto {
	public interface IDto<T, TPlain, TMutable> where TMutable : IMutableDto<T>  {

		T Copy();
		TPlain ToPlain();
		TMutable ToMutable();
	}

	public interface IMutableDto<TImmutable> {
		void CopyFrom(TImmutable src);
	}
}
