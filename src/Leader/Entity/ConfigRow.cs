/*
 * One setting row, keyed by the pair Key1 and Key2, with a shallow-copying Clone.
 */
namespace Leader.Entity;

public class ConfigRow
{
    public string Key1 { get; set; }
    public string Key2 { get; set; }
    public string Value { get; set; }

    public ConfigRow Clone()
    {
        return (ConfigRow)MemberwiseClone();
    }
}
