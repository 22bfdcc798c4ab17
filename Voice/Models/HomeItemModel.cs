/*
 * Internal home-screen item visible only within its assembly: an image, title and column, plus
 * PW-prefixed fields that are all strings, numbers included.
 */
namespace Voice.Models
{
    internal class HomeItemModel
    {
        public string Image { get; set; }
        public string Title { get; set; }
        public string Column { get; set; }

        public string PWImage { get; set; }
        public string PWNam { get; set; }
        public string PWSex { get; set; }
        public string PWVip { get; set; }
        public string PWAge { get; set; }
        public string PWMoney { get; set; }
        public string PWOMoney { get; set; }
        public string PWNum { get; set; }
        public string PWSort { get; set; }
    }
}
