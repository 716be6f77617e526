using System.Reflection;

using FuturesAI.SharedKernel.Monads;

namespace FuturesAI.SharedKernel;

/// <summary>
/// A closed set of named values: the instances are the public static fields of T.
/// </summary>
public abstract class Enumeration<T, TValue> where T : Enumeration<T, TValue>
{
    protected Enumeration(string name, TValue value)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; }

    public TValue Value { get; }

    public static Maybe<T> FromName(string name, bool ignoreCase = false) =>
        new(typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
            .Select(field => field.GetValue(null))
            .OfType<T>()
            .FirstOrDefault(item => string.Equals(item.Name, name,
                ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)));

    public override string ToString() => Name;
}

/// <summary>
/// An enumeration whose values are numbers.
/// </summary>
public abstract class Enumeration<T> : Enumeration<T, int> where T : Enumeration<T>
{
    protected Enumeration(string name, int value) : base(name, value)
    {
    }
}
