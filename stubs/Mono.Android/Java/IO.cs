// Stand-in for java.io, java.net, java.text and java.util: the members the app calls, on the
// machine's own file system (java.io.File) and clock.
using System;
using System.Globalization;
using System.Text;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";

        public File(string pathname)
        {
            Path = pathname;
        }

        public File(string parent, string child) : this(parent == null ? child : System.IO.Path.Combine(parent, child))
        {
        }

        public File(File parent, string child) : this(parent?.Path, child)
        {
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);

        public bool Mkdirs()
        {
            if (Exists())
                return false;
            System.IO.Directory.CreateDirectory(Path);
            return true;
        }

        public override string ToString() => Path;
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        readonly Uri uri;

        public URL(string spec)
        {
            if (!Uri.TryCreate(spec, UriKind.Absolute, out uri))
                throw new MalformedURLException(spec);
        }

        /// <summary>Files are read; the stand-in phone has no network to other hosts.</summary>
        public System.IO.Stream OpenStream()
        {
            if (uri.IsFile)
            {
                if (!System.IO.File.Exists(uri.LocalPath))
                    throw new Java.IO.FileNotFoundException(uri.LocalPath);
                return System.IO.File.OpenRead(uri.LocalPath);
            }
            throw new Java.IO.IOException("Unable to resolve host \"" + uri.Host + "\": no network on this device");
        }
    }

    public class MalformedURLException : Java.IO.IOException
    {
        public MalformedURLException(string message) : base(message) { }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public static readonly Locale China = new Locale("zh-CN");
        Locale(string name) { Name = name; }
        internal string Name { get; }
    }

    /// <summary>A moment as milliseconds since 1970-01-01 UTC, as java.util.Date holds it.</summary>
    public class Date : Java.Lang.Object
    {
        public Date(long date) { Time = date; }
        public long Time { get; }
    }
}

namespace Java.Text
{
    /// <summary>Formats the pattern letters y, M, d, H, m, s and S. Dates are turned into fields with
    /// whole-number arithmetic, so any long (as in Java) gives a date, however far off.</summary>
    public class SimpleDateFormat : Java.Lang.Object
    {
        readonly string pattern;
        // China's standard time, as a phone set to the China locale shows it.
        const long OffsetMillis = 8 * 3600 * 1000L;

        public SimpleDateFormat(string pattern, Java.Util.Locale locale)
        {
            this.pattern = pattern;
        }

        public string Format(Java.Util.Date date)
        {
            long ms = date.Time + OffsetMillis;
            long days = FloorDiv(ms, 86400000L);
            long inDay = ms - days * 86400000L;
            CivilFromDays(days, out long year, out int month, out int day);
            var fields = new System.Collections.Generic.Dictionary<char, long>
            {
                ['y'] = year, ['M'] = month, ['d'] = day,
                ['H'] = inDay / 3600000, ['m'] = inDay / 60000 % 60, ['s'] = inDay / 1000 % 60, ['S'] = inDay % 1000,
            };
            var sb = new StringBuilder();
            for (int i = 0; i < pattern.Length;)
            {
                char c = pattern[i];
                int n = 1;
                while (i + n < pattern.Length && pattern[i + n] == c)
                    n++;
                if (fields.TryGetValue(c, out long v))
                    sb.Append(v.ToString(CultureInfo.InvariantCulture).PadLeft(n, '0'));
                else
                    sb.Append(c, n);
                i += n;
            }
            return sb.ToString();
        }

        static long FloorDiv(long a, long b) => a >= 0 ? a / b : -((-a + b - 1) / b);

        // Days since 1970-01-01 to a proleptic Gregorian date.
        static void CivilFromDays(long z, out long year, out int month, out int day)
        {
            z += 719468;
            long era = FloorDiv(z, 146097);
            long doe = z - era * 146097;
            long yoe = (doe - doe / 1460 + doe / 36524 - doe / 146096) / 365;
            long doy = doe - (365 * yoe + yoe / 4 - yoe / 100);
            long mp = (5 * doy + 2) / 153;
            day = (int)(doy - (153 * mp + 2) / 5 + 1);
            month = (int)(mp < 10 ? mp + 3 : mp - 9);
            year = yoe + era * 400 + (month <= 2 ? 1 : 0);
        }
    }
}
