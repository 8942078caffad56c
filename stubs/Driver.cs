// Stand-in for the IVI driver interop (Ivi.Driver.Interop), which no package registry serves:
// only the members that this library calls.
namespace Ivi.Driver.Interop
{
	public interface IIviDriverIdentity
	{
		string Identifier { get; }
	}

	public interface IIviDriver
	{
		IIviDriverIdentity Identity { get; }
	}
}
