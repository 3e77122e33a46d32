/*
 * Provides design-time support for a pivot page control: an About verb plus a smart-tag panel
 * grouped into Grid, Chart, RawData, Data and Information categories. Initialize builds the action
 * list, and ActionLists returns it to the designer. Each property on the nested action list
 * forwards to a component property by name through TypeDescriptor. Some of those names differ from
 * the panel's names, for example ShowTotalsRows maps to ShowTotalsForRows. Writes go through
 * IComponentChangeService so the designer records them. The Palette entry shown depends on the
 * component's runtime type, but both choices read and write the component's "Palette" property.
 */
using System;
using System.Reflection;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using C1.PivotEngine;
using C1.Win.FlexPivot.Localization;
using System.Data;

namespace C1.Win.FlexPivot.Design
{
    internal class C1FlexPivotPageDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        /// <summary>
        /// Null until Initialize creates it; after that, ActionLists always returns this same
        /// instance.
        /// </summary>
        private DesignerActionListCollection _actions;

        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);

            string text = string.Format(DesignStrings.About, component.GetType().Name);
            Verbs.Add(new DesignerVerb(text, new EventHandler(this.ShowAboutBox)));

            // Create action list for smart tag
            _actions = new DesignerActionListCollection();
            // The action list is given the component itself, so its property reads and writes go
            // straight to that component.
            _actions.Add(new C1FlexPivotPageDesignerActionList(component));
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
            // Does nothing when the component has no public ShowAboutBox method, so the verb can
            // be offered for any component type.
            MethodInfo method = this.Component.GetType().GetMethod("ShowAboutBox");
            if (method != null) method.Invoke(this.Component, null);
        }

        // this class defines the smart tags items to be shown on the designer
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscateType]
        internal class C1FlexPivotPageDesignerActionList : DesignerActionList
        {
            /// <summary>
            /// Items are returned in the order they are added here; the category strings group them
            /// on the panel.
            /// </summary>
            private DesignerActionItemCollection _actions;

            public C1FlexPivotPageDesignerActionList(IComponent component)
                : base(component)
            {
                // Create designer action items.
                this._actions = new DesignerActionItemCollection();

				// A header item takes the same category name as the property items that follow it,
				// so they appear beneath it.
				_actions.Add(new DesignerActionHeaderItem(DesignStrings.GridOptions, "Grid"));
				// The first argument names a property on this action list, not on the component;
				// ShowTotalsRows then forwards to ShowTotalsForRows.
				_actions.Add(new DesignerActionPropertyItem("ShowTotalsRows", DesignStrings.ShowTotalsRows, "Grid"));
				_actions.Add(new DesignerActionPropertyItem("ShowTotalsColumns", DesignStrings.ShowTotalsColumns, "Grid"));
				_actions.Add(new DesignerActionPropertyItem("ShowZeros", DesignStrings.ShowZeros, "Grid"));
				_actions.Add(new DesignerActionPropertyItem("TotalsBeforeData", DesignStrings.TotalsBeforeData, "Grid"));
				_actions.Add(new DesignerActionPropertyItem("ShowDetailOnRightClick", DesignStrings.ShowDetailOnRightClick, "Grid"));
				_actions.Add(new DesignerActionPropertyItem("ShowSelectionStatus", DesignStrings.ShowSelectionStatus, "Grid"));

				_actions.Add(new DesignerActionHeaderItem(DesignStrings.ChartOptions, "Chart"));
                _actions.Add(new DesignerActionPropertyItem("ChartType", DesignStrings.ChartType, "Chart"));
                // FlexPivotPage gets the Palette1 item, typed C1.Chart.Palette; any other
                // component gets Palette, typed C1.Win.C1Chart.ColorGeneration. Both write the
                // component's "Palette" property, so only the editor type differs.
                if (component is FlexPivotPage)
                {
                    _actions.Add(new DesignerActionPropertyItem("Palette1", DesignStrings.Palette, "Chart"));
                }
                else
                {
                    _actions.Add(new DesignerActionPropertyItem("Palette", DesignStrings.Palette, "Chart"));
                }
                _actions.Add(new DesignerActionPropertyItem("ShowLegend", DesignStrings.ShowLegend, "Chart"));
                _actions.Add(new DesignerActionPropertyItem("ShowTitle", DesignStrings.ShowTitle, "Chart"));
                _actions.Add(new DesignerActionPropertyItem("ShowGridLines", DesignStrings.ShowGridLines, "Chart"));
                _actions.Add(new DesignerActionPropertyItem("Stacked", DesignStrings.Stacked, "Chart"));

                _actions.Add(new DesignerActionHeaderItem(DesignStrings.RawDataOptions, "RawData"));
                _actions.Add(new DesignerActionPropertyItem("ShowRawData", DesignStrings.ShowRawData, "RawData"));

				// No header is added for the "Data" or "Information" categories, so these items
				// appear without one.
				_actions.Add(new DesignerActionPropertyItem("DataSource", DesignStrings.DataSource, "Data"));
				
				string text = string.Format(DesignStrings.About, component.GetType().Name);
                // The method item is resolved by name on this action list and reaches the private
                // ShowAboutBox below.
                _actions.Add(new DesignerActionMethodItem(this, "ShowAboutBox", text, "Information"));
            }

            public override DesignerActionItemCollection GetSortedActionItems()
            {
                return this._actions;
            }

			public ShowTotals ShowTotalsRows
			{
				get
				{
					// The cast requires the component's ShowTotalsForRows value to be a
					// ShowTotals; a value of another type throws InvalidCastException.
					return (ShowTotals)GetProperty("ShowTotalsForRows");
				}
				set
				{
					SetProperty("ShowTotalsForRows", value);
				}
			}

			public ShowTotals ShowTotalsColumns
			{
				get
				{
					return (ShowTotals)GetProperty("ShowTotalsForColumns");
				}
				set
				{
					SetProperty("ShowTotalsForColumns", value);
				}
			}

			public bool ShowZeros
			{
				get
				{
					return (bool)GetProperty("ShowZeros");
				}
				set
				{
					SetProperty("ShowZeros", value);
				}
			}

			public bool TotalsBeforeData
			{
				get
				{
					return (bool)GetProperty("TotalsBeforeData");
				}
				set
				{
					SetProperty("TotalsBeforeData", value);
				}
			}

			public bool ShowDetailOnRightClick
			{
				get
				{
					return (bool)GetProperty("ShowDetailOnRightClick");
				}
				set
				{
					SetProperty("ShowDetailOnRightClick", value);
				}
			}

			public bool ShowSelectionStatus
			{
				get
				{
					return (bool)GetProperty("ShowSelectionStatus");
				}
				set
				{
					SetProperty("ShowSelectionStatus", value);
				}
			}

			public ChartType ChartType
            {
                get
                {
                    return (ChartType)GetProperty("ChartType");
                }
                set
                {
                    SetProperty("ChartType", value);
                }
            }

            /// <summary>
            /// Offered on the panel only when the component is not a FlexPivotPage; it shares the
            /// "Palette" component property with Palette1.
            /// </summary>
            public C1.Win.C1Chart.ColorGeneration Palette
            {
                get
                {
                    return (C1.Win.C1Chart.ColorGeneration)GetProperty("Palette");
                }
                set
                {
                    SetProperty("Palette", value);
                }
            }

            public C1.Chart.Palette Palette1
            {
                get
                {
                    // Reads the same component property as Palette, but casts it to
                    // C1.Chart.Palette, so this item is only offered for FlexPivotPage.
                    return (C1.Chart.Palette)GetProperty("Palette");
                }
                set
                {
                    SetProperty("Palette", value);
                }
            }

            public bool ShowTitle
            {
                get
                {
                    return (bool)GetProperty("ShowTitle");
                }
                set
                {
                    SetProperty("ShowTitle", value);
                }
            }

            public ShowLegend ShowLegend
            {
                get
                {
                    return (ShowLegend)GetProperty("ShowLegend");
                }
                set
                {
                    SetProperty("ShowLegend", value);
                }
            }

            public bool ShowGridLines
            {
                get
                {
                    return (bool)GetProperty("ShowGridLines");
                }
                set
                {
                    SetProperty("ShowGridLines", value);
                }
            }

            public bool Stacked
            {
                get
                {
                    return (bool)GetProperty("Stacked");
                }
                set
                {
                    SetProperty("Stacked", value);
                }
            }

            public bool ShowRawData
            {
                get
                {
                    return (bool)GetProperty("ShowRawData");
                }
                set
                {
                    SetProperty("ShowRawData", value);
                }
            }

            /// <summary>
            /// The property editor takes its attributes from IListSource, so the editor offered for
            /// this object-typed property is chosen as for a list data source.
            /// </summary>
            [AttributeProvider(typeof(IListSource))]
            public object DataSource
            {
                get
                {
                    return GetProperty("DataSource");
                }
                set
                {
                    SetProperty("DataSource", value);
                }
            }

            private object GetProperty(string propName)
            {
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this.Component);
                // A name the component lacks gives a null descriptor, and the GetValue call then
                // fails.
                PropertyDescriptor pd = pdc[propName];
                return pd.GetValue(this.Component);
            }

            private void SetProperty(string propName, object value)
            {
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this.Component);
                PropertyDescriptor pd = pdc[propName];

                // Requires the component to be sited and the site to offer
                // IComponentChangeService; otherwise service is null.
                IComponentChangeService service = this.Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

                // Changing is raised before the write and Changed after it, so the edit is
                // reported as one change; old and new values are passed as null.
                service.OnComponentChanging(this.Component, pd);
                pd.SetValue(this.Component, value);
                service.OnComponentChanged(this.Component, pd, null, null);
            }

            private void ShowAboutBox()
            {
                // A public, parameterless ShowAboutBox is looked up on the component; if none
                // exists, nothing happens.
                MethodInfo method = this.Component.GetType().GetMethod("ShowAboutBox");
                if (method != null) method.Invoke(this.Component, null);
            }
        }
    }
}
