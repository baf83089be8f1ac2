// Stand-in for Windows' UI Automation client (UIAutomationClient and UIAutomationTypes), which
// neither Mono nor a served package has. It holds only the members AutoLogonManaged calls and
// walks the Windows Forms windows open in this process: the root's children are the visible
// top-level forms; under a form are its controls and the visible forms it owns.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace System.Windows.Automation
{
    public enum TreeScope { Children = 2 }

    public class ControlType
    {
        public static readonly ControlType Window = new ControlType();
        public static readonly ControlType Pane = new ControlType();
        public static readonly ControlType Edit = new ControlType();
        public static readonly ControlType Button = new ControlType();
        public static readonly ControlType Text = new ControlType();

        internal static ControlType Of(Control c)
        {
            if (c is Form) return Window;
            if (c is TextBox || c is ComboBox) return Edit;
            if (c is System.Windows.Forms.Button) return Button;
            if (c is Label) return Text;
            return Pane;
        }
    }

    public class AutomationProperty
    {
        internal readonly Func<Control, object> m_getter;
        internal AutomationProperty(Func<Control, object> getter) { m_getter = getter; }
    }

    public class AutomationPattern { }

    public abstract class Condition
    {
        internal abstract bool Matches(Control c);
    }

    public class PropertyCondition : Condition
    {
        private readonly AutomationProperty m_property;
        private readonly object m_value;
        public PropertyCondition(AutomationProperty property, object value) { m_property = property; m_value = value; }
        internal override bool Matches(Control c) { return Equals(m_property.m_getter(c), m_value); }
    }

    public class AndCondition : Condition
    {
        private readonly Condition[] m_conditions;
        public AndCondition(params Condition[] conditions) { m_conditions = conditions; }
        internal override bool Matches(Control c) { return Array.TrueForAll(m_conditions, x => x.Matches(c)); }
    }

    public class OrCondition : Condition
    {
        private readonly Condition[] m_conditions;
        public OrCondition(params Condition[] conditions) { m_conditions = conditions; }
        internal override bool Matches(Control c) { return Array.Exists(m_conditions, x => x.Matches(c)); }
    }

    public class AutomationElementCollection : ReadOnlyCollection<AutomationElement>
    {
        internal AutomationElementCollection(IList<AutomationElement> list) : base(list) { }
    }

    public class ValuePattern
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern();
        private readonly Control m_control;
        internal ValuePattern(Control c) { m_control = c; }
        public void SetValue(string value) { m_control.Invoke(new MethodInvoker(() => m_control.Text = value)); }
    }

    public class InvokePattern
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern();
        private readonly Button m_button;
        internal InvokePattern(Button b) { m_button = b; }
        public void Invoke() { m_button.Invoke(new MethodInvoker(m_button.PerformClick)); }
    }

    public class AutomationElement
    {
        public static readonly AutomationProperty NameProperty = new AutomationProperty(c => c.Text);
        public static readonly AutomationProperty AutomationIdProperty = new AutomationProperty(c => c.Name);
        public static readonly AutomationProperty ClassNameProperty = new AutomationProperty(c => c.GetType().Name);
        public static readonly AutomationProperty ControlTypeProperty = new AutomationProperty(ControlType.Of);
        public static readonly AutomationProperty IsValuePatternAvailableProperty = new AutomationProperty(c => c is TextBox || c is ComboBox);
        public static readonly AutomationProperty IsInvokePatternAvailableProperty = new AutomationProperty(c => c is Button);
        public static readonly AutomationProperty IsOffscreenProperty = new AutomationProperty(c => !c.Visible);
        public static readonly AutomationProperty IsEnabledProperty = new AutomationProperty(c => c.Enabled);
        public static readonly AutomationProperty IsKeyboardFocusableProperty = new AutomationProperty(c => c.CanSelect);

        /// <summary>The desktop: its children are the visible forms that no other form owns.</summary>
        public static AutomationElement RootElement { get { return new AutomationElement(null); } }

        private readonly Control m_control;
        private AutomationElement(Control c) { m_control = c; }

        public struct AutomationElementInformation
        {
            private readonly Control m_control;
            internal AutomationElementInformation(Control c) { m_control = c; }
            public string Name { get { return m_control.Text; } }
            public ControlType ControlType { get { return ControlType.Of(m_control); } }
            public int NativeWindowHandle { get { return m_control.IsHandleCreated ? m_control.Handle.ToInt32() : 0; } }
        }

        public AutomationElementInformation Current { get { return new AutomationElementInformation(m_control); } }

        private List<Control> Children()
        {
            List<Control> children = new List<Control>();
            if (m_control == null)
            {
                Form[] forms = new Form[Application.OpenForms.Count];
                ((Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
                children.AddRange(Array.FindAll(forms, f => f.Owner == null && f.Visible));
                return children;
            }
            foreach (Control c in m_control.Controls) children.Add(c);
            if (m_control is Form)
                children.AddRange(Array.FindAll(((Form)m_control).OwnedForms, f => f.Visible));
            return children;
        }

        public AutomationElementCollection FindAll(TreeScope scope, Condition condition)
        {
            return new AutomationElementCollection(Children().FindAll(condition.Matches).ConvertAll(c => new AutomationElement(c)));
        }

        public AutomationElement FindFirst(TreeScope scope, Condition condition)
        {
            Control found = Children().Find(condition.Matches);
            return found == null ? null : new AutomationElement(found);
        }

        public bool TryGetCurrentPattern(AutomationPattern pattern, out object patternObject)
        {
            patternObject = null;
            if (pattern == ValuePattern.Pattern && (m_control is TextBox || m_control is ComboBox))
                patternObject = new ValuePattern(m_control);
            else if (pattern == InvokePattern.Pattern && m_control is Button)
                patternObject = new InvokePattern((Button)m_control);
            return patternObject != null;
        }

        public void SetFocus()
        {
            m_control.Invoke(new MethodInvoker(() => m_control.Focus()));
        }
    }
}
