namespace DMSkin.CloudMusic.Model
{
    /// <summary>
    /// What a page keeps between steps: the page choice last made ("全部" or "start-end") and the
    /// page count of the file last added.
    /// </summary>
    public class SaveClass
    {
        public string Pagetext { get; set; }
        public int PageCount { get; set; }
    }
}
