/// <summary>
/// Sub-item kinds: Clip is 0 and Item is 1, by implicit numbering.
/// </summary>
public enum AudioSubItemType
{
	Clip ,
	Item
}
