namespace Kernel.Domain.Utilities;

public static class CopyUtility
{
    /// <summary>
    /// Sets each property of to from the same-named property of from where the type fits; returns to.
    /// </summary>
    public static T Copy<T>(this object from, T to)
    {
        foreach (var p in typeof(T).GetProperties())
            if (p.CanWrite && from.GetType().GetProperty(p.Name) is { } f && p.PropertyType.IsAssignableFrom(f.PropertyType))
                p.SetValue(to, f.GetValue(from));
        return to;
    }

    public static T Copy<T>(this object from) where T : new() => from.Copy(new T());
}
