// Stand-in for the mshtml interop (Windows' own HTML renderer), compiled only where that interop
// can't be had, so that the GUI builds off Windows; it holds just what MainWindow calls.
namespace mshtml
{
    public interface IHTMLDocument2
    {
        IHTMLElement body { get; }
    }

    public interface IHTMLElement
    {
        string innerHTML { get; }
    }
}
