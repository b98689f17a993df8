// The start: does the browser's part. It starts DeleteFromEntitySet's App in the Silverlight
// plug-in stand-in at the page address given (default http://localhost:5080/); the plug-in reads
// the typed lines from standard input and prints the page to standard output.
System.Windows.Plugin.Run(
    () => new DeleteFromEntitySet.App(),
    new System.Uri(args.Length > 0 ? args[0] : "http://localhost:5080/"),
    System.Console.In,
    System.Console.Out);
