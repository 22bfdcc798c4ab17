using System.Globalization;
using System.Resources;

namespace Voice.Resx
{
    /// <summary>The app's texts (AppResources.resx beside this file), looked up by name.</summary>
    public class AppResources
    {
        static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("Voice.Resx.AppResources", typeof(AppResources).Assembly));

        public static CultureInfo Culture { get; set; }

        static string Get(string name) => ResourceManager.GetString(name, Culture) ?? name;

        public static string Income => Get(nameof(Income));
        public static string statement => Get(nameof(statement));
        public static string ExpectedSettlement => Get(nameof(ExpectedSettlement));
        public static string ToReceive => Get(nameof(ToReceive));
        public static string IncomeInTheMonth => Get(nameof(IncomeInTheMonth));
    }
}
