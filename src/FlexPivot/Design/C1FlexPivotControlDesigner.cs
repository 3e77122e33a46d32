/*
 * Provides design-time support for a control: an About verb on the designer's context menu and a
 * smart-tag panel with a data-source picker and an About link. Initialize builds the action list
 * collection, and ActionLists hands that same collection to the designer. The nested action list
 * reads and writes the component's DataSource through TypeDescriptor. Writes are wrapped in change
 * notifications so the design environment sees the edit. Both the verb and the smart-tag item call
 * a public, parameterless ShowAboutBox method on the component through reflection, and do nothing
 * when the component has none.
 */
using System;
using System.Reflection;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;

namespace C1.Win.FlexPivot.Design
{
    using C1.Win.FlexPivot.Localization;
	
#region Obfuscation Attributes	
	using SmartAssembly.Attributes;
#endregion

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DoNotObfuscateType]
    internal class C1FlexPivotControlDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        /// <summary>
        /// Filled once in Initialize, so ActionLists returns null until Initialize has run.
        /// </summary>
        private DesignerActionListCollection _actions;

        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);

            // The runtime type name fills {0}; with the default text, a component of type T gives
            // "About T...".
            string  text = string.Format(DesignStrings.About, component.GetType().Name);
            Verbs.Add(new DesignerVerb(text, new EventHandler(this.ShowAboutBox)));

            // Create action list for smart tag
            _actions = new DesignerActionListCollection();
            _actions.Add(new C1FlexPivotControlDesignerActionList(component));
        }

        // Display action panel for smart tag
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                return _actions;
            }
        }

        private void ShowAboutBox(object sender, EventArgs e)
        {
            // GetMethod only finds public methods, and Invoke with null arguments only suits a
            // method that takes no parameters.
            MethodInfo method = this.Component.GetType().GetMethod("ShowAboutBox");
            if (method != null) method.Invoke(this.Component, null);
        }

		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		[DoNotObfuscateType]
        internal class C1FlexPivotControlDesignerActionList : DesignerActionList
        {
            private DesignerActionItemCollection _actions;

            public C1FlexPivotControlDesignerActionList(IComponent component)
                : base(component)
            {
                // Create designer action items.
                _actions = new DesignerActionItemCollection();

                // "DataSource" must match the DataSource property declared on this action list,
                // because the smart-tag panel binds to that member by name.
                _actions.Add(new DesignerActionPropertyItem("DataSource", DesignStrings.DataSource, "Data"));

				string text = string.Format(DesignStrings.About, component.GetType().Name);
                // The panel resolves the member name "ShowAboutBox" on this action list, which is
                // the method at the bottom of this class.
                _actions.Add(new DesignerActionMethodItem(this, "ShowAboutBox", text, "Information"));
            }

            public override DesignerActionItemCollection GetSortedActionItems()
            {
                return _actions;
            }

            /// <summary>
            /// Makes the property editor take its editing attributes from C1FlexPivotPanel rather
            /// than from the declared property.
            /// </summary>
            [AttributeProvider(typeof(C1FlexPivotPanel))]
            public C1FlexPivotPanel DataSource
            {
                get
                {
                    return (C1FlexPivotPanel)GetProperty("DataSource");
                }
                set
                {
                    SetProperty("DataSource", value);
                }
            }

            private object GetProperty(string propName)
            {
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this.Component);
                PropertyDescriptor pd = pdc[propName];
                // The component must expose a property with this name, because pd is used without
                // a null check.
                return pd.GetValue(this.Component);
            }

            private void SetProperty(string propName, object value)
            {
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this.Component);
                PropertyDescriptor pd = pdc[propName];

                // Site is only set while the component is sited in a designer.
                IComponentChangeService service = this.Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

                // Changing is raised before the value is set and Changed after it, so listeners
                // see the edit as one change; old and new values are passed as null.
                service.OnComponentChanging(this.Component, pd);
                pd.SetValue(this.Component, value);
                service.OnComponentChanged(this.Component, pd, null, null);
            }

            private void ShowAboutBox()
            {
                MethodInfo method = this.Component.GetType().GetMethod("ShowAboutBox");
                if (method != null) method.Invoke(this.Component, null);
            }
        }
    }
}
