using System.Windows;
using System.Windows.Controls;

namespace BrineRen
{
    /// <summary>
    /// Adds no behavior. With no DefaultStyleKey override it takes the RichTextBox style.
    /// </summary>
    public class MSTagBox :RichTextBox
    {
        public MSTagBox()
            : base()
        {
           
        }
    }
}
