/*
 * Reply model carrying timestamp, code, msg and a list of id and text entries; SampleData.Name can
 * only be set within its own assembly.
 */
using System.Collections.Generic;

namespace Voice.Models
{
    public class Sample
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<SampleData> data { get; set; }
    }

    public class SampleData
    {
        public int id { get; set; }
        public string text { get; set; }
        public object Name { get; internal set; }
    }
}
