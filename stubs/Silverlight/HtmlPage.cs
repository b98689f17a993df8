// Stand-in for Silverlight's HTML bridge (System.Windows.Browser). The page's script engine is not
// rebuilt: Eval writes the script that it is given to standard error, as the browser's script
// console shows it.
namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public sealed class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}
