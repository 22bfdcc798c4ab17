/*
 * Plain data classes for lobby listings with no logic of their own. Lobbys and LobbysCategory
 * share a timestamp, code, msg and count envelope whose data holds either full lobby items or bare
 * category strings. LobbysList instead groups lobby items under one category string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Voice.Models
{
   public class LobbysDataItem
   {
		public int lobby_id { get; set; }
		public int guild_id { get; set; }
		public string lobby_name { get; set; }
		/// <summary>
		/// The rate and state values are kept as strings, while is_hot, rank and hot are ints.
		/// </summary>
		public string rate { get; set; }
		public string state { get; set; }
		public string lobby_type { get; set; }
		public string category { get; set; }
		public int is_hot { get; set; }
		public int rank { get; set; }
		public string lobby_icon { get; set; }
		public string lobby_bg_image { get; set; }
		public int hot { get; set; }
		public string cs_nick_name { get; set; }
		public List<string> avatars { get; set; }
    }

	public class Lobbys
	{
		public int timestamp { get; set; }
		public int code { get; set; }
		public string msg { get; set; }
		public int count { get; set; }
		public List<LobbysDataItem> data { get; set; }
	}

	public class LobbysCategory
	{
		public int timestamp { get; set; }
		public int code { get; set; }
		public string msg { get; set; }
		public int count { get; set; }
		public List<string> data { get; set; }
	}

	public class LobbysList
	{
		public string category { get; set; }
		public List<LobbysDataItem> data { get; set; }
	}
}
