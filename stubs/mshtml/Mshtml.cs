// Stand-in for the Microsoft.mshtml COM interop assembly (Internet Explorer's HTML document types,
// served by no registry): plain interfaces with only the members LoginWindow uses. They carry no
// COM identity, so a real WebBrowser document does not cast to them; LoginWindow's WeChat tab,
// which reads the sign-in page through them, is not rebuilt.
namespace mshtml
{
    public interface HTMLDocument
    {
        IHTMLElement getElementById(string v);

        IHTMLElementCollection getElementsByTagName(string v);
    }

    public interface IHTMLElement
    {
    }

    public interface IHTMLInputElement
    {
        string value { get; set; }
    }

    public interface IHTMLElementCollection
    {
        object item(object name, object index);
    }
}
