namespace Angular1
{
    public partial class WebForm1
    {
        /// <summary>
        /// form1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
