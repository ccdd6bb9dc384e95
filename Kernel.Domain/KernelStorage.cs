namespace Kernel.Domain
{
    /// <summary>
    /// Files the services write live under Storage/ in the working folder, where the controllers read them.
    /// </summary>
    public static class KernelStorage
    {
        public static string PathFor(params string[] parts)
        {
            var path = Path.Combine(new[] { "Storage" }.Concat(parts).ToArray());
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }
    }
}
