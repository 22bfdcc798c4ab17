/*
 * Builds the emoji catalog when constructed: one category of plain Unicode emoji strings and two
 * categories of image stickers, each sticker pairing an icon file, an animated GIF file and a
 * display name. Emoji fills both lists in its constructor, and EmojiList, EmojiCustomList and
 * EmojiItem are the shapes held in them. Nothing is loaded from outside; the content is fixed in
 * code, so adding or reordering entries means editing the Init methods.
 */
using System.Collections.Generic;

namespace Voice.Models
{
    /// <summary>
    /// Each new Emoji builds its own lists, so two instances never share a list, and changes made
    /// to one instance's lists do not show in another.
    /// </summary>
    public class Emoji
    {
        /// <summary>
        /// Calls both Init methods; they fill separate properties, so their order does not change
        /// the result, but both have run before any caller can read the lists.
        /// </summary>
        public Emoji()
        {
            InitEmoji();
            InitEmojiCustom();
        }

        /// <summary>
        /// The setters are private, so only this class can replace the lists; callers can still add
        /// to or remove from the list objects themselves.
        /// </summary>
        public List<EmojiList> Emojis { get; private set; }
        public List<EmojiCustomList> EmojisCustom { get; private set; }

        /// <summary>
        /// Builds a single category tagged face holding 92 strings in the order added; positions in
        /// Emojis[0].Emojis follow that order, so inserting an entry shifts every later index.
        /// </summary>
        void InitEmoji()
        {
            // A new list is assigned first, so the property never keeps entries from an earlier
            // build.
            Emojis = new List<EmojiList>();
            EmojiList emojiface = new EmojiList();
            // type is a plain tag that nothing here checks, so any lookup by the face tag depends
            // on this exact spelling.
            emojiface.type = "face";
            emojiface.Emojis = new List<string>();
            emojiface.Emojis.Add("😀");
            emojiface.Emojis.Add("😁");
            emojiface.Emojis.Add("😂");
            emojiface.Emojis.Add("😄");
            emojiface.Emojis.Add("😅");
            emojiface.Emojis.Add("😌");
            emojiface.Emojis.Add("😍");
            emojiface.Emojis.Add("😎");
            emojiface.Emojis.Add("😏");
            emojiface.Emojis.Add("😚");
            emojiface.Emojis.Add("😜");
            emojiface.Emojis.Add("😫");
            emojiface.Emojis.Add("😝");
            emojiface.Emojis.Add("😞");
            emojiface.Emojis.Add("😪");
            emojiface.Emojis.Add("😫");
            emojiface.Emojis.Add("😭");
            emojiface.Emojis.Add("😇");
            emojiface.Emojis.Add("😈");
            emojiface.Emojis.Add("😔");
            emojiface.Emojis.Add("😕");
            emojiface.Emojis.Add("😖");
            emojiface.Emojis.Add("😘");
            emojiface.Emojis.Add("😡");
            emojiface.Emojis.Add("😤");
            emojiface.Emojis.Add("😥");
            emojiface.Emojis.Add("😨");
            emojiface.Emojis.Add("😰");
            emojiface.Emojis.Add("😱");
            emojiface.Emojis.Add("😵");
            emojiface.Emojis.Add("😳");
            emojiface.Emojis.Add("😴");
            emojiface.Emojis.Add("😶");
            emojiface.Emojis.Add("😷");
            emojiface.Emojis.Add("🙂");
            emojiface.Emojis.Add("🙃");
            emojiface.Emojis.Add("🙄");
            emojiface.Emojis.Add("🤐");
            emojiface.Emojis.Add("🤑");
            emojiface.Emojis.Add("🤒");
            emojiface.Emojis.Add("🤓");
            emojiface.Emojis.Add("🤔");
            emojiface.Emojis.Add("🤕");
            emojiface.Emojis.Add("🤗");
            emojiface.Emojis.Add("🙁");
            emojiface.Emojis.Add("😳");
            // From here the list holds hands, symbols, food and other pictures as well as faces,
            // all still under the face tag.
            emojiface.Emojis.Add("💪");
            emojiface.Emojis.Add("👊");
            emojiface.Emojis.Add("👌");
            emojiface.Emojis.Add("👍");
            emojiface.Emojis.Add("👎");
            emojiface.Emojis.Add("👏");
            emojiface.Emojis.Add("🙏");
            emojiface.Emojis.Add("👆");
            emojiface.Emojis.Add("👇");
            emojiface.Emojis.Add("👈");
            emojiface.Emojis.Add("👉");
            emojiface.Emojis.Add("🖐");
            emojiface.Emojis.Add("🤘");
            emojiface.Emojis.Add("✊");
            emojiface.Emojis.Add("🤚");
            emojiface.Emojis.Add("🤝");
            emojiface.Emojis.Add("✌");
            emojiface.Emojis.Add("🙅");
            emojiface.Emojis.Add("🙋");
            emojiface.Emojis.Add("🏳");
            emojiface.Emojis.Add("💢");
            emojiface.Emojis.Add("💣");
            emojiface.Emojis.Add("💤");
            emojiface.Emojis.Add("✔");
            emojiface.Emojis.Add("✖");
            emojiface.Emojis.Add("💯");
            emojiface.Emojis.Add("❤");
            emojiface.Emojis.Add("💔");
            emojiface.Emojis.Add("💰");
            emojiface.Emojis.Add("🌺");
            emojiface.Emojis.Add("🌟");
            emojiface.Emojis.Add("🍋");
            emojiface.Emojis.Add("🍌");
            emojiface.Emojis.Add("🍻");
            emojiface.Emojis.Add("💊");
            emojiface.Emojis.Add("💋");
            emojiface.Emojis.Add("💏");
            emojiface.Emojis.Add("🍆");
            emojiface.Emojis.Add("🍉");
            emojiface.Emojis.Add("🍦");
            emojiface.Emojis.Add("👅");
            emojiface.Emojis.Add("👙");
            emojiface.Emojis.Add("👠");
            emojiface.Emojis.Add("💄");
            emojiface.Emojis.Add("💉");
            emojiface.Emojis.Add("💘");
            // Only this one category is added, so Emojis always has exactly one element.
            Emojis.Add(emojiface);
        }


        /// <summary>
        /// Builds two sticker categories, bear with 24 items and honeybee with 16, added to
        /// EmojisCustom in that order, so bear sits at index 0 and honeybee at index 1.
        /// </summary>
        void InitEmojiCustom()
        {
            EmojisCustom = new List<EmojiCustomList>();
            // One local variable serves both categories; it is reassigned to a fresh object before
            // the second set, so the bear category already added is left untouched.
            EmojiCustomList emojibear = new EmojiCustomList();
            emojibear.type = "bear";
            emojibear.Emojis = new List<EmojiItem>();
            // icon names a PNG file and path a GIF file, by file name only, sharing a stem such as
            // 666; nothing here checks that the files exist, so a renamed asset must be changed in
            // both fields.
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_666.png", path = "emoji_big_666.gif", name="666" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_anger.png", path = "emoji_big_anger.gif", name="怒火" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_ask.png", path = "emoji_big_ask.gif", name="疑问" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_awkward.png", path = "emoji_big_awkward.gif", name="尴尬" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_bye.png", path = "emoji_big_bye.gif", name="拜拜" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_facepalm.png", path = "emoji_big_facepalm.gif", name="捂脸" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_flowers.png", path = "emoji_big_flowers.gif", name="送花" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_grievances.png", path = "emoji_big_grievances.gif", name="委屈" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_grimace.png", path = "emoji_big_grimace.gif", name="鬼脸" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_heart.png", path = "emoji_big_heart.gif", name="比心" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_hug.png", path = "emoji_big_hug.gif", name="抱抱" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_kiss.png", path = "emoji_big_kiss.gif", name="飞吻" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_laugh.png", path = "emoji_big_laugh.gif", name="大笑" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_letgo.png", path = "emoji_big_letgo.gif", name="摊手" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_lookon.png", path = "emoji_big_lookon.gif", name="吃瓜" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_really.png", path = "emoji_big_really.gif", name="真香" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_searchfor.png", path = "emoji_big_searchfor.gif", name="找打" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_shy.png", path = "emoji_big_shy.gif", name="害羞" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_skr.png", path = "emoji_big_skr.gif", name="skr" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_society.png", path = "emoji_big_society.gif", name="社会熊" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_spit.png", path = "emoji_big_spit.gif", name="吐" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_thanks.png", path = "emoji_big_thanks.gif", name="谢谢老板" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_tui.png", path = "emoji_big_tui.gif", name="呸" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_icon_zan.png", path = "emoji_big_zan.gif", name="赞赞赞" });
            EmojisCustom.Add(emojibear);

            // The honeybee files use an emoji_bee_ prefix, keeping their names apart from the bear
            // set even where stems match, such as awkward or hug.
            emojibear = new EmojiCustomList();
            emojibear.type = "honeybee";
            emojibear.Emojis = new List<EmojiItem>();
            // Several labels repeat across the two sets, so a label alone does not identify which
            // category an item came from; icon or path does.
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_amazed.png", path = "emoji_bee_big_amazed.gif", name="吃惊" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_angry.png", path = "emoji_bee_big_angry.gif", name="生气" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_awkward.png", path = "emoji_bee_big_awkward.gif", name="尴尬" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_bye.png", path = "emoji_bee_big_bye.gif", name="再见" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_cry.png", path = "emoji_bee_big_cry.gif", name="大哭" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_erotic.png", path = "emoji_bee_big_erotic.gif", name="色迷迷" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_grievance.png", path = "emoji_bee_big_grievance.gif", name="委屈" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_haha.png", path = "emoji_bee_big_haha.gif", name="哈哈大笑" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_halo.png", path = "emoji_bee_big_halo.gif", name="晕" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_heart.png", path = "emoji_bee_big_heart.gif", name="心碎" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_ask.png", path = "emoji_bee_big_ask.gif", name="疑问" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_hug.png", path = "emoji_bee_big_hug.gif", name="抱抱" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_kiss.png", path = "emoji_bee_big_kiss.gif", name="飞吻" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_lamp.png", path = "emoji_bee_big_lamp.gif", name="爆灯" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_shyness.png", path = "emoji_bee_big_shyness.gif", name="害羞" });
            emojibear.Emojis.Add(new EmojiItem() { icon = "emoji_bee_icon_spit.png", path = "emoji_bee_big_spit.gif", name="吐" });
            // EmojisCustom ends with exactly these two categories.
            EmojisCustom.Add(emojibear);
        }
    }

    /// <summary>
    /// A category of plain emoji strings: type is its tag and Emojis holds the characters
    /// themselves, not file names.
    /// </summary>
    public class EmojiList
    {
        public string type { get; set; }

        public List<string> Emojis { get; set; }
    }

    /// <summary>
    /// A category of image stickers, with the same tag field as EmojiList but EmojiItem entries
    /// instead of strings.
    /// </summary>
    public class EmojiCustomList
    {
        public string type { get; set; }

        public List<EmojiItem> Emojis { get; set; }
    }

    /// <summary>
    /// One sticker: icon and path are file names and name is its label. All three are settable, so
    /// items can be edited after the catalog is built.
    /// </summary>
    public class EmojiItem
    {
        public string icon { get; set; }

        public string path { get; set; }

        public string name { get; set; }
    }
}
