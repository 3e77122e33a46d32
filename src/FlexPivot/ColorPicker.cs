using C1.Win.C1Command;
using System.Windows.Forms;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// Represents the control that displays a color value in a text box,
    /// combined with a drop-down editor that allows the user to pick a color
    /// using a ColorPicker.
    /// The editor does not allow the user to enter an undefined value.
    /// </summary>
    internal class ColorPicker : PickerBase
    {
        /// <summary>
        /// Initializes a new instance of the ColorPicker class.
        /// </summary>
        public ColorPicker()
            : base(typeof(System.Drawing.Color))
        { 
            // Starts at White so the non-nullable Value getter never unboxes null.
            this.Value = System.Drawing.Color.White;
        }

        /// <summary>
        /// Gets or sets the editor value.
        /// </summary>
        /// <value>The value of the editor.</value>
        public new System.Drawing.Color Value
        {
            get
            {
                // Unboxing throws if the base value is ever null, which is why the constructor
                // sets a colour.
                return ((System.Drawing.Color)base.Value);
            }
            set
            {
                base.Value = value;
            }
        }
    }
}
