namespace Tools;

/// <summary>
/// The table name of an entity type: the name of the type.
/// </summary>
public static class TableName<T>
{
    public static readonly string Value = typeof(T).Name;
}
