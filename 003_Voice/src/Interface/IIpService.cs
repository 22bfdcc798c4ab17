namespace Voice.Interface
{
}
