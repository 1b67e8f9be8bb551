// Stand-in for Telerik UI for WinForms: shared types, enumerations, themes and the namespaces imported by the program.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public static class ThemeResolutionService
    {
        /// <summary>
        /// Only stored; no theme is applied to any control here, unlike Telerik.
        /// </summary>
        public static string ApplicationThemeName { get; set; }
    }

    public enum ElementVisibility
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2
    }

    public enum RadDropDownStyle
    {
        DropDown,
        DropDownList
    }

    public enum RadEasingType
    {
        Linear
    }

    public interface RadControl
    {
        bool Enabled { get; set; }
        bool Visible { get; set; }
        object Invoke(Delegate method);
    }

    public abstract class RadItem : ToolStripMenuItem
    {
        private ElementVisibility _visibility;

        public ElementVisibility Visibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                // Hidden and Collapsed both remove the item from layout here, whereas in Telerik a
                // Hidden item keeps its space.
                Available = value == ElementVisibility.Visible;
            }
        }
    }

    public class RootRadElement
    {
        public string Name { get; set; }
        public bool StretchHorizontally { get; set; }
        public bool StretchVertically { get; set; }
        public int ZIndex { get; set; }
    }

    public class RadThemeManager : Component
    {
    }
}

namespace Telerik.WinControls.Enumerations
{
    public enum ToggleState
    {
        Off = 0,
        On = 1,
        Indeterminate = 2
    }
}

namespace Telerik.WinControls.Themes
{
    public class Office2007BlackTheme : Component { }
    public class Office2007SilverTheme : Component { }
    public class Office2019DarkTheme : Component { }
    public class Windows7Theme : Component { }
    public class Windows8Theme : Component { }
    public class CrystalTheme : Component { }
    public class MaterialTheme : Component { }
    public class HighContrastBlackTheme : Component { }
    public class TelerikMetroTouchTheme : Component { }
}

namespace Telerik.WinControls.UI.Data
{
    public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);

    /// <summary>
    /// Has no Position property here, unlike Telerik's PositionChangedEventArgs.
    /// </summary>
    public class PositionChangedEventArgs : EventArgs
    {
    }
}

namespace Telerik.WinControls.Data
{
    public class SortDescriptor { }
}

namespace Telerik.WinControls.RenderTransformers
{
    public class RenderTransformer { }
}

namespace Telerik.WinControls.RadToastNotification
{
    public class ToastNotification { }
}

namespace Telerik.WinControls.UI.Docking
{
    public class RadDock { }
}

namespace Telerik.WinControls.GridView.GroupTemplate
{
    public class GroupTemplateRow { }
}
