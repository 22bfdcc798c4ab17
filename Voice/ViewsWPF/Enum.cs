namespace Voice.ViewsWPF
{
    /// <summary>
    /// Constants that ImageTemplateSelector compares with DynamicImage.dynamic_type (0 a picture
    /// dynamic, 1 a video one, as the phone selector reads them).
    /// </summary>
    public static class Enum
    {
        public enum Dynamic_Types
        {
            IMAGE = 0,
            VIDEO = 1
        }
    }
}
