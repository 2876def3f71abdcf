namespace AssistCentral.VIEWMODEL
{
    /// <summary>
    /// What MessageBoxWindow shows: title, text and the two buttons.
    /// </summary>
    public class MessageBoxWindowViewModel : BasicViewModel
    {
        public string nTypeNumber { get; set; }
        public string strTitle { get; set; }
        public string strText { get; set; }
        public string strLeftBtnText { get; set; }
        public string strRightBtnText { get; set; }
        public bool bShowLeft { get; set; }
        public bool bShowRight { get; set; }
    }
}
