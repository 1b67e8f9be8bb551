// Stand-in for Telerik UI for WinForms: forms, buttons, labels, editors, menus and dialogs built on System.Windows.Forms.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;

namespace Telerik.WinControls.UI
{
    internal static class Markup
    {
        /// <summary>
        /// Telerik renders text beginning with &lt;html&gt; as formatted markup. This stub shows it
        /// as plain text instead: breaks become new lines, list items become bullets, other tags
        /// are dropped and entities are decoded.
        /// </summary>
        public static string ToPlain(string text)
        {
            if (text == null || !text.StartsWith("<html>", StringComparison.OrdinalIgnoreCase))
            {
                return text;
            }
            text = Regex.Replace(text, @"<br\s*/?>", Environment.NewLine, RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<li>", Environment.NewLine + "• ", RegexOptions.IgnoreCase);
            return WebUtility.HtmlDecode(Regex.Replace(text, @"<[^>]*>", ""));
        }
    }

    public class RadForm : Form, ISupportInitialize
    {
        /// <summary>
        /// The theme name is only stored; unlike Telerik, this stub applies no theme.
        /// </summary>
        public string ThemeName { get; set; }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    public class RadButton : Button, RadControl, ISupportInitialize
    {
        public string ThemeName { get; set; }

        public ContentAlignment ImageAlignment
        {
            get => ImageAlign;
            set => ImageAlign = value;
        }

        public override string Text
        {
            get => base.Text;
            set => base.Text = Markup.ToPlain(value);
        }

        public new void PerformClick() => OnClick(EventArgs.Empty);

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    public class RadDropDownButton : Button, RadControl, ISupportInitialize
    {
        private readonly ContextMenuStrip _menu = new ContextMenuStrip();

        public string ThemeName { get; set; }

        public ToolStripItemCollection Items => _menu.Items;

        public ContentAlignment ImageAlignment
        {
            get => ImageAlign;
            set => ImageAlign = value;
        }

        public ContentAlignment TextAlignment
        {
            get => TextAlign;
            set => TextAlign = value;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            _menu.Show(this, new Point(0, Height));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _menu.Dispose();
            }
            base.Dispose(disposing);
        }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    /// <summary>
    /// The empty body means every click here also opens the menu, unlike Telerik's split button,
    /// whose main part clicks without opening it.
    /// </summary>
    public class RadSplitButton : RadDropDownButton
    {
    }

    public class RadLabel : Label, RadControl, ISupportInitialize
    {
        public RadLabel()
        {
            AutoSize = true;
        }

        public string ThemeName { get; set; }

        public ContentAlignment TextAlignment
        {
            get => TextAlign;
            set => TextAlign = value;
        }

        public override string Text
        {
            get => base.Text;
            set => base.Text = Markup.ToPlain(value);
        }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    public class RadPanel : Panel, RadControl, ISupportInitialize
    {
        public string ThemeName { get; set; }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    public class RadGroupBox : GroupBox, RadControl, ISupportInitialize
    {
        private readonly Label _footer = new Label { Dock = DockStyle.Bottom, Height = 18, ForeColor = SystemColors.GrayText, Visible = false };
        private ElementVisibility _footerVisibility = ElementVisibility.Collapsed;

        public RadGroupBox()
        {
            Controls.Add(_footer);
        }

        public string ThemeName { get; set; }

        public string HeaderText
        {
            get => Text;
            set => Text = value;
        }

        public string FooterText
        {
            get => _footer.Text;
            set => _footer.Text = value;
        }

        public ElementVisibility FooterVisibility
        {
            get => _footerVisibility;
            set
            {
                _footerVisibility = value;
                _footer.Visible = value == ElementVisibility.Visible;
            }
        }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    public class RadTextBox : TextBox, RadControl, ISupportInitialize
    {
        private Label _embeddedLabel;

        public string ThemeName { get; set; }

        public RootRadElement RootElement { get; } = new RootRadElement();

        public string EmbeddedLabelText
        {
            get => _embeddedLabel?.Text ?? "";
            set
            {
                if (_embeddedLabel == null)
                {
                    _embeddedLabel = new Label { AutoSize = true, Location = new Point(1, 1), ForeColor = SystemColors.GrayText, Visible = TextLength == 0 };
                    Controls.Add(_embeddedLabel);
                }
                _embeddedLabel.Text = value;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (_embeddedLabel != null)
            {
                _embeddedLabel.Visible = TextLength == 0;
            }
            base.OnTextChanged(e);
        }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs args);

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(ToggleState state)
        {
            ToggleState = state;
        }

        public ToggleState ToggleState { get; }
    }

    public class RadCheckBox : CheckBox, RadControl, ISupportInitialize
    {
        private ToggleState _reportedState;

        public event StateChangedEventHandler ToggleStateChanged;

        public RadCheckBox()
        {
            AutoCheck = false; // a click turns it as a Telerik check box turns (OnClick)
        }

        public string ThemeName { get; set; }

        public bool TextWrap { get; set; }

        public bool EnableGestures { get; set; }

        public bool IsThreeState
        {
            get => ThreeState;
            set => ThreeState = value;
        }

        public ToggleState ToggleState
        {
            get => (ToggleState)CheckState;
            set => CheckState = (CheckState)value;
        }

        public override string Text
        {
            get => base.Text;
            set => base.Text = Markup.ToPlain(value);
        }

        protected override void OnClick(EventArgs e)
        {
            // Off, On, then Indeterminate when three-state (Mono's CheckBox turns Unchecked into Indeterminate)
            CheckState = CheckState == CheckState.Unchecked ? CheckState.Checked : ThreeState && CheckState == CheckState.Checked ? CheckState.Indeterminate : CheckState.Unchecked;
            base.OnClick(e);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            ReportToggleState();
        }

        protected override void OnCheckStateChanged(EventArgs e)
        {
            base.OnCheckStateChanged(e);
            ReportToggleState();
        }

        private void ReportToggleState()
        {
            ToggleState state = ToggleState;
            if (state != _reportedState)
            {
                _reportedState = state;
                ToggleStateChanged?.Invoke(this, new StateChangedEventArgs(state));
            }
        }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    public class RadSpinEditor : NumericUpDown, RadControl
    {
        private bool _isNull;
        private decimal? _reportedValue = 0m;

        public event EventHandler NullableValueChanged;

        public string ThemeName { get; set; }

        public bool EnableKeyMap { get; set; }

        public bool EnableNullValueInput { get; set; }

        public new decimal Value
        {
            get => base.Value;
            set => ApplyValue(() => base.Value = Math.Max(Minimum, Math.Min(Maximum, value)));
        }

        public decimal? NullableValue
        {
            get
            {
                decimal value = base.Value;
                return _isNull ? (decimal?)null : value;
            }
            set
            {
                if (value.HasValue)
                {
                    Value = value.Value;
                }
                else if (EnableNullValueInput)
                {
                    _isNull = true;
                    UpdateEditText();
                    ReportNullableValue();
                }
            }
        }

        private void ApplyValue(Action change)
        {
            decimal before = base.Value;
            bool wasNull = _isNull;
            _isNull = false;
            change();
            if (wasNull && base.Value == before)
            {
                UpdateEditText();
            }
            ReportNullableValue();
        }

        private void ReportNullableValue()
        {
            decimal? value = NullableValue;
            if (value != _reportedValue)
            {
                _reportedValue = value;
                NullableValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            ReportNullableValue();
        }

        protected override void UpdateEditText()
        {
            if (_isNull && UserEdit && !string.IsNullOrWhiteSpace(Text))
            {
                ValidateEditText(); // leaving the field keeps what was typed
            }
            else if (_isNull)
            {
                Text = "";
                UserEdit = false;
            }
            else if (UserEdit && EnableNullValueInput && string.IsNullOrWhiteSpace(Text))
            {
                ValidateEditText(); // a field cleared and left becomes null
            }
            else
            {
                base.UpdateEditText();
                ChangingText = false; // Mono leaves this set when the text was already the value's, and then misses the next key typed
            }
        }

        protected override void ValidateEditText()
        {
            if (EnableNullValueInput && string.IsNullOrWhiteSpace(Text))
            {
                _isNull = true;
                UserEdit = false;
            }
            else
            {
                _isNull = false;
                base.ValidateEditText();
            }
            ReportNullableValue();
        }

        public override void UpButton() => ApplyValue(() => base.UpButton());

        public override void DownButton() => ApplyValue(() => base.DownButton());
    }

    public class RadHScrollBar : HScrollBar, RadControl, ISupportInitialize
    {
        public string ThemeName { get; set; }

        /// <summary>
        /// Only stored in this stub, with no effect on the thumb, unlike Telerik.
        /// </summary>
        public int MinThumbLength { get; set; }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    public class RadDateTimePicker : DateTimePicker, RadControl, ISupportInitialize
    {
        public override string Text
        {
            get => base.Text;
            set
            {
                if (DateTime.TryParse(value, out DateTime date))
                {
                    Value = date;
                }
            }
        }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    public class RadMenuItem : RadItem
    {
        public ToolStripItemCollection Items => DropDownItems;
    }

    public class RadMenuButtonItem : RadItem
    {
        public ContentAlignment ImageAlignment
        {
            get => ImageAlign;
            set => ImageAlign = value;
        }

        public new void PerformClick() => OnClick(EventArgs.Empty);
    }

    public class RadMenu : MenuStrip, RadControl, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    public class RadContextMenu : ContextMenuStrip
    {
        public RadContextMenu(IContainer container) : base(container)
        {
        }
    }

    public enum PopupAnimationTypes
    {
        Fade
    }

    public enum RadDirection
    {
        Down
    }

    public enum FadeAnimationType
    {
        FadeIn
    }

    [Flags]
    public enum FitToScreenModes
    {
        FitWidth = 1,
        FitHeight = 2
    }

    public enum AlignmentCorrectionMode
    {
        SnapToOuterEdges
    }

    /// <summary>
    /// In this stub the animation, shadow, opacity, fitting and size settings are only stored and
    /// change nothing.
    /// </summary>
    public class RadDropDownMenu : Control, ISupportInitialize
    {
        public bool AnimationEnabled { get; set; }
        public int AnimationFrames { get; set; }
        public PopupAnimationTypes AnimationType { get; set; }
        public RadDirection DropDownAnimationDirection { get; set; }
        public bool DropShadow { get; set; }
        public RadEasingType EasingType { get; set; }
        public bool EnableAeroEffects { get; set; }
        public int FadeAnimationFrames { get; set; }
        public int FadeAnimationSpeed { get; set; }
        public FadeAnimationType FadeAnimationType { get; set; }
        public FitToScreenModes FitToScreenMode { get; set; }
        public AlignmentCorrectionMode HorizontalAlignmentCorrectionMode { get; set; }
        public AlignmentCorrectionMode VerticalAlignmentCorrectionMode { get; set; }
        public SizeF LastShowDpiScaleFactor { get; set; }
        public Size Maximum { get; set; }
        public Size Minimum { get; set; }
        public float Opacity { get; set; }
        public bool ProcessKeyboard { get; set; }
        public bool RollOverItemSelection { get; set; }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }

    /// <summary>
    /// This stub shows no notifications, unlike Telerik; it only adds itself to the container.
    /// </summary>
    public class RadToastNotificationManager : Component
    {
        public RadToastNotificationManager(IContainer container)
        {
            container.Add(this);
        }
    }

    public class RadSaveFileDialog : Component
    {
        private readonly SaveFileDialog _dialog = new SaveFileDialog();

        public string FileName
        {
            get => _dialog.FileName;
            set => _dialog.FileName = value;
        }

        public string Filter
        {
            get => _dialog.Filter;
            set => _dialog.Filter = value;
        }

        public DialogResult ShowDialog() => _dialog.ShowDialog();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _dialog.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
