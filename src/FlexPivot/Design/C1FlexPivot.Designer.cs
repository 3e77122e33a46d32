using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Win.FlexPivot.Localization;
using System.ComponentModel.Design.Serialization;
using System.Reflection;

namespace C1.Win.FlexPivot.Design
{
	internal class C1FlexPivotPanelDesigner : ControlDesigner
	{
		DesignerActionListCollection _actions;

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			string text = string.Format(DesignStrings.About, component.GetType().Name);
			Verbs.Add(new DesignerVerb(text, ShowAboutBox));

            _actions = new DesignerActionListCollection();
            _actions.Add(new C1FlexPivotPanelDesignerActionList(component));

        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                return _actions;
            }
        }

        private void ShowAboutBox(object sender, EventArgs e)
        {
			MethodInfo m = Component.GetType().GetMethod("ShowAboutBox");
			if (m != null) m.Invoke(Component, null);
		}

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscateType]
        internal class C1FlexPivotPanelDesignerActionList : DesignerActionList
        {
            private DesignerActionItemCollection _actions;

            public C1FlexPivotPanelDesignerActionList(IComponent component)
                : base(component)
            {
                _actions = new DesignerActionItemCollection();

                _actions.Add(new DesignerActionHeaderItem(DesignStrings.GridOptions, "Grid"));

                _actions.Add(new DesignerActionPropertyItem("ShowTotalsRows", DesignStrings.ShowTotalsRows, "Grid"));
                _actions.Add(new DesignerActionPropertyItem("ShowTotalsColumns", DesignStrings.ShowTotalsColumns, "Grid"));
                _actions.Add(new DesignerActionPropertyItem("ShowZeros", DesignStrings.ShowZeros, "Grid"));
                _actions.Add(new DesignerActionPropertyItem("TotalsBeforeData", DesignStrings.TotalsBeforeData, "Grid"));

                _actions.Add(new DesignerActionPropertyItem("DataSource", DesignStrings.DataSource, "Data"));

                string text = string.Format(DesignStrings.About, component.GetType().Name);
                _actions.Add(new DesignerActionMethodItem(this, "ShowAboutBox", text, "Information"));
            }

            public override DesignerActionItemCollection GetSortedActionItems()
            {
                return _actions;
            }

            public C1.PivotEngine.ShowTotals ShowTotalsRows
            {
                get
                {
                    return (C1.PivotEngine.ShowTotals)GetProperty("ShowTotalsForRows");
                }
                set
                {
                    SetProperty("ShowTotalsForRows", value);
                }
            }

            public C1.PivotEngine.ShowTotals ShowTotalsColumns
            {
                get
                {
                    return (C1.PivotEngine.ShowTotals)GetProperty("ShowTotalsForColumns");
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
                return TypeDescriptor.GetProperties(Component)[propName].GetValue(Component);
            }

            private void SetProperty(string propName, object value)
            {
                PropertyDescriptor propDesc = TypeDescriptor.GetProperties(Component)[propName];
                IComponentChangeService svc = Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                svc.OnComponentChanging(Component, propDesc);
                propDesc.SetValue(Component, value);
                svc.OnComponentChanged(Component, propDesc, null, null);
            }

            private void ShowAboutBox()
            {
                MethodInfo m = Component.GetType().GetMethod("ShowAboutBox");
                if (m != null) m.Invoke(Component, null);
            }
        }
	}

    internal class C1FlexPivotPrintDocumentDesigner : ComponentDesigner
	{
        public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			string text = string.Format(DesignStrings.About, component.GetType().Name);
			Verbs.Add(new DesignerVerb(text, ShowAboutBox));
		}

        private void ShowAboutBox(object sender, EventArgs e)
        {
			MethodInfo m = Component.GetType().GetMethod("ShowAboutBox");
			if (m != null) m.Invoke(Component, null);
		}
	}
}
