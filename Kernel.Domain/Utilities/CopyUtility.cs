namespace Kernel.Domain.Utilities;

public static class CopyUtility
{
    /// <summary>
    /// Sets each property of to from the same-named property of from where the type fits, a T? into a T when it has a value; returns to.
    /// </summary>
    public static T Copy<T>(this object from, T to)
    {
        foreach (var p in typeof(T).GetProperties())
            if (p.CanWrite && from.GetType().GetProperty(p.Name) is { } f && p.PropertyType.IsAssignableFrom(Nullable.GetUnderlyingType(f.PropertyType) ?? f.PropertyType)
                && (p.PropertyType.IsAssignableFrom(f.PropertyType) || f.GetValue(from) != null))
                p.SetValue(to, f.GetValue(from));
        return to;
    }

    public static T Copy<T>(this object from) where T : new() => from.Copy(new T());
}
