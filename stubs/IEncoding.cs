// Stand-in for the maker's shared framework: an encoding that a caller may hand to the QR code
// control in place of a System.Text.Encoding, known by its web name.
namespace Infragistics
{
	public interface IEncoding
	{
		string Name { get; }
	}
}
