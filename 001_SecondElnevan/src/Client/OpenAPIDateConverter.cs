namespace Second.Elnevan.Client
{
    /// <summary>
    /// Formatter for 'date' and 'date-time' properties in an OpenAPI spec.
    /// </summary>
    public class OpenAPIDateConverter : DateTimeJsonConverter
    {
    }
}
