using System.ComponentModel;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The base of the program's user controls. Designers bracket their set-up with
    /// <see cref="ISupportInitialize"/>; layout waits until the set-up ends.
    /// </summary>
    public class UserControl : System.Windows.Forms.UserControl, ISupportInitialize
    {
        public virtual void BeginInit()
        {
            SuspendLayout();
        }

        public virtual void EndInit()
        {
            ResumeLayout(false);
        }
    }
}
