using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

/// <summary>
/// JSON for the saves and the phone plugin. Only public instance fields are written and read, under
/// their own names; properties are never touched (PlayerModel's getters throw before
/// RefreshPlayInfo, and Vector3's normalized would nest forever). Nested classes, lists, arrays,
/// dictionaries and Vector3 (as x, y, z) go through; enums are written as numbers. A key missing
/// from the text leaves the field at its initial value, a key the class lacks is skipped.
/// </summary>
public class JSONSerializer
{
    private static readonly JsonSerializerOptions m_Options = CreateOptions();

    public static string Serialize<T>(T data)
    {
        return JsonSerializer.Serialize<T>(data, m_Options);
    }

    /// <summary>
    /// Throws a JsonException when the text is not JSON of that shape.
    /// </summary>
    public static T Deserialize<T>(string content)
    {
        return JsonSerializer.Deserialize<T>(content, m_Options);
    }

    private static JsonSerializerOptions CreateOptions()
    {
        DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
        resolver.Modifiers.Add(KeepFieldsOnly);

        JsonSerializerOptions options = new JsonSerializerOptions();
        options.IncludeFields = true;
        options.TypeInfoResolver = resolver;
        return options;
    }

    /// <summary>
    /// Drops every member that is not a field; IncludeFields already limits those to public instance
    /// fields.
    /// </summary>
    private static void KeepFieldsOnly(JsonTypeInfo typeInfo)
    {
        if (typeInfo.Kind != JsonTypeInfoKind.Object)
        {
            return;
        }
        for (int i = typeInfo.Properties.Count - 1; i >= 0; i--)
        {
            if (!(typeInfo.Properties[i].AttributeProvider is FieldInfo))
            {
                typeInfo.Properties.RemoveAt(i);
            }
        }
    }
}
