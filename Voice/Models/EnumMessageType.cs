/*
 * Message payload kinds, with zero reserved for an undefined type.
 */
namespace Voice.Models
{
    public enum EnumMessageType
    {
        MESSAGE_TYPE_UNDEFINED = 0,
        MESSAGE_TYPE_TEXT = 1,
        MESSAGE_TYPE_RAW = 2
    }
}
