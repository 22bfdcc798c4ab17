// Stand-in for two members of the phone's .NET class library (Mono's, netstandard2.1) that the
// Android head calls and that netstandard2.0 lacks: string.Split(string) and
// Stream.Read(Span<byte>) with a byte array. They are reached through Android.Runtime, which the
// files that call them import.
using System;
using System.IO;

namespace Android.Runtime
{
    public static class BclExtensions
    {
        public static string[] Split(this string value, string separator)
            => value.Split(new[] { separator }, StringSplitOptions.None);

        public static int Read(this Stream stream, byte[] buffer)
            => stream.Read(buffer, 0, buffer.Length);
    }
}
