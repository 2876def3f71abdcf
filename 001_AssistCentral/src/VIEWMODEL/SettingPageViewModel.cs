namespace AssistCentral.VIEWMODEL
{
    /// <summary>
    /// The settings page.
    /// </summary>
    public class SettingPageViewModel : BasicViewModel
    {
    }
}
