namespace Voice
{
}
