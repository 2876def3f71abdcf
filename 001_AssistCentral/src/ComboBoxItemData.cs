/*
 * A bindable combo box item: Content, three tag slots, an enable flag and a modified flag each
 * raise PropertyChanged through BasicViewModel only when the new value is not == the old one.
 */
namespace AssistCentral
{
    public class ComboBoxItemData : AssistCentral.VIEWMODEL.BasicViewModel
    {
        private object m_objContent;

        public object Content
        {
            get { return m_objContent; }
            set
            {
                // On object, == compares references, so an equal value in a new box, such as a
                // second boxed 5, still counts as a change.
                if (m_objContent == value) return;
                m_objContent = value;
                OnPropertyChanged("Content");
            }
        }
        private object m_objTag;

        public object Tag
        {
            get { return m_objTag; }
            set
            {
                if (m_objTag == value) return;
                m_objTag = value;
                OnPropertyChanged("Tag");
            }
        }

        private bool m_bModified;
        private object m_objTag2;

        public object Tag2
        {
            get { return m_objTag2; }
            set
            {
                if (m_objTag2 == value) return;
                m_objTag2 = value;
                OnPropertyChanged("Tag2");
            }
        }

        private object m_objTag3;

        public object Tag3
        {
            get { return m_objTag3; }
            set
            {
                if (m_objTag3 == value) return;
                m_objTag3 = value;
                OnPropertyChanged("Tag3");
            }
        }

        public bool bIsEnableItem
        {
            get
            {
                return m_bIsEnableItem;
            }
            set
            {
                if (m_bIsEnableItem == value) return;
                m_bIsEnableItem = value;
                OnPropertyChanged("bIsEnableItem");
            }
        }
        /// <summary>
        /// Defaults to true, so items are enabled unless set otherwise.
        /// </summary>
        private bool m_bIsEnableItem = true;

        public bool bModified
        {
            get { return m_bModified; }
            set
            {
                // Only a real change of the flag goes on to refresh Content.
                if (m_bModified == value) return;
                m_bModified = value;
                OnPropertyChanged("bModified");
                // A non-string Content is replaced by its string form, which is a new reference, so
                // a Content change is raised and bound text refreshes. A null Content stays null.
                Content = Content?.ToString();
                
            }
        }
    }
}
