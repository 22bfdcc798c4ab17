// The operator's data of the backend stand-in: what the real backend's operator sets up (games and
// their service options, gifts, frames, VIP levels, naming packages, tickets, banks, texts, banners,
// system notices, chat rooms, a few staff and companion accounts), read at start from one JSON file
// (operator.json beside the server, or the file of --operator). Each key of the file names a Store
// member and holds its items in that member's shape. It holds no balance and no payment. Its pictures
// and voices are named ("xiaolu.png"): each becomes an address on the server's own host, under oss/
// as uploads are (found/getcdnsetting's Host); nothing fetches them.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace VoiceServer
{
    public static class Operator
    {
        /// <summary>A Store holding the file's data, its files named as addresses under self ("http://127.0.0.1:5080/");
        /// an empty one without a file (the tests' start).</summary>
        public static Store Load(string file, string self)
        {
            var store = new Store();
            if (string.IsNullOrEmpty(file))
                return store;
            // A file name stands alone in a string or in a string's JSON array ("[\"a.png\"]").
            var text = Regex.Replace(File.ReadAllText(file), @"(?<="")[\w\-]+\.(png|jpg|gif|wav|mp3)(?=\\?"")", name => self + "oss/" + name.Value);
            using var json = JsonDocument.Parse(text);
            foreach (var item in json.RootElement.EnumerateObject())
            {
                var field = typeof(Store).GetField(item.Name) ?? throw new InvalidDataException($"{file}: no Store member {item.Name}");
                var value = item.Value.Deserialize(field.FieldType);
                if (value is IDictionary entries)
                    foreach (DictionaryEntry entry in entries)
                        ((IDictionary)field.GetValue(store))[entry.Key] = entry.Value;
                else if (value is IList items)
                    foreach (var one in items)
                        ((IList)field.GetValue(store)).Add(one);
                else
                    field.SetValue(store, value);
            }
            // Notices and posts without a time are the operator's of today; the accounts' ids are given.
            var now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (var notice in store.Notices.Where(n => n.create_time == 0))
                notice.create_time = now;
            foreach (var post in store.Dynamics.Where(d => d.create_time == 0))
                post.create_time = now;
            store.LastUserId = store.Users.Select(u => u.user_id).DefaultIfEmpty(store.LastUserId).Max();
            Console.WriteLine($"Operator's data: {file} ({store.Users.Count} accounts, {store.Games.Count} games, {store.Rooms.Count} chat rooms)");
            return store;
        }
    }
}
