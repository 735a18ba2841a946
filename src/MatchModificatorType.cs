public enum MatchModificatorType
{
    Spreader
}
