using System;
using System.ComponentModel;
using System.Reflection;

public static class EnumExtension
{
    /// <summary>
    /// Text of the value's [Description], or the value's name when it has none.
    /// </summary>
    public static string ToDescription(this Enum value)
    {
        string name = value.ToString();
        FieldInfo field = value.GetType().GetField(name);
        if (field == null)
        {
            return name;
        }
        DescriptionAttribute attribute = field.GetCustomAttribute<DescriptionAttribute>(false);
        return attribute != null ? attribute.Description : name;
    }
}
