using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// Represents the control that displays a color value in a text box,
    /// combined with a drop-down editor that allows the user to pick a color
    /// using a ColorPicker.
    /// The value may be left empty.
    /// </summary>
    internal class NullableColorPicker : PickerBase
    {
        /// <summary>
        /// Initializes a new instance of the NullableColorPicker class.
        /// </summary>
        public NullableColorPicker()
            : base(typeof(Color?))
        {
            // Null is the empty state this editor allows, as opposed to ColorPicker.
            this.Value = null;
        }

        /// <summary>
        /// Gets or sets the editor value.
        /// </summary>
        /// <value>The value of the editor.</value>
        public new Color? Value
        {
            get
            {
                // The cast yields null when the base value is null, so an empty editor reads back
                // as null.
                return ((Color?)base.Value);
            }
            set
            {
                base.Value = value;
            }
        }
    }
}
