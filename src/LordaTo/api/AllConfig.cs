namespace LordaTo.api
{
    /// <summary>
    /// 下载目录设置: the folders, under the save folder, that a page's files go to when the page is
    /// not saved in the site's own layout. DownOption sets them; the defaults are its default boxes.
    /// </summary>
    public class AllConfig
    {
        public static string htmlbg_folder = "style/images/img/";
        public static string cssbg_folder = "style/css/img/";
        public static string css_folder = "style/css/";
        public static string images_folder = "style/images/";
        public static string js_folder = "style/js/";
        public static string swf_folder = "style/swf/";
        public static string html_folder = "";
    }
}
