namespace LordaTo.api
{
    /// <summary>What a downloaded file is to the page.</summary>
    public enum FileType
    {
        Css,
        html,
        ImportCss,
        Image,
        BackGroundImg,
        CssBackGroundImg,
        Js,
        Swf
    }

    /// <summary>How the saved page links to the downloaded files.</summary>
    public enum LinkType
    {
        Absolute,
        Root_relative,
        Relative
    }

    /// <summary>Origin keeps the site's host/path layout; Custom uses the AllConfig folders.</summary>
    public enum SaveType
    {
        Origin,
        Custom
    }
}
