// Stands in for the host framework's Fun1 delegate.
namespace PELTELOR.ElreVia.Utilities
{
	public delegate TResult Fun1<T, TResult>(T arg);
}
