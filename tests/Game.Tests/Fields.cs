using System.Reflection;

/// <summary>Sets a serialized field that a scene file would fill, private ones included.</summary>
static class Fields
{
    public static void Set(object target, string name, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
        }
        throw new System.MissingFieldException(target.GetType().Name, name);
    }
}
