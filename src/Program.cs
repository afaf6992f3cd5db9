namespace FlipTest
{
    /// <summary>
    /// The start that the XAML compiler generates on Windows.
    /// </summary>
    public static class Program
    {
        static void Main(string[] args)
        {
            Windows.UI.Xaml.Application.Start((p) => new App());
        }
    }
}
