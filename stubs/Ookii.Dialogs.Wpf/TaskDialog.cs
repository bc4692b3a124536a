// Stand-in for the Ookii.Dialogs.Wpf package, which no registry here serves.
// Only the TaskDialog members the upload tool calls (System.Windows.RichMessageBox, App,
// GeneralPageViewModel). The dialog is shown through the Windows Forms TaskDialog
// (System.Windows.Forms.TaskDialog, comctl32 v6), which wraps the same Win32 task dialog.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Forms = System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    /// <summary>Standard button kinds of a task dialog.</summary>
    public enum ButtonType
    {
        /// <summary>A custom button.</summary>
        Custom,
        /// <summary>OK.</summary>
        Ok,
        /// <summary>Yes.</summary>
        Yes,
        /// <summary>No.</summary>
        No,
        /// <summary>Cancel.</summary>
        Cancel,
    }

    /// <summary>The main icon of a task dialog.</summary>
    public enum TaskDialogIcon
    {
        /// <summary>No icon.</summary>
        Custom,
        /// <summary>Warning.</summary>
        Warning,
        /// <summary>Error.</summary>
        Error,
        /// <summary>Information.</summary>
        Information,
    }

    /// <summary>A button of a <see cref="TaskDialog"/>.</summary>
    public class TaskDialogButton
    {
        /// <summary>Creates a standard button.</summary>
        public TaskDialogButton(ButtonType type) => ButtonType = type;

        /// <summary>The standard button kind.</summary>
        public ButtonType ButtonType { get; }

        /// <summary>Whether this is the default button.</summary>
        public bool Default { get; set; }
    }

    /// <summary>Data of <see cref="TaskDialog.HyperlinkClicked"/>.</summary>
    public class HyperlinkClickedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public HyperlinkClickedEventArgs(string href) => Href = href;

        /// <summary>The href of the clicked link.</summary>
        public string Href { get; }
    }

    /// <summary>A Windows task dialog.</summary>
    public class TaskDialog : IDisposable
    {
        /// <summary>The window title.</summary>
        public string WindowTitle { get; set; }

        /// <summary>The main text.</summary>
        public string Content { get; set; }

        /// <summary>The footer text (may hold &lt;a&gt; links when <see cref="EnableHyperlinks"/> is set).</summary>
        public string Footer { get; set; }

        /// <summary>Whether Esc and the close box may close the dialog.</summary>
        public bool AllowDialogCancellation { get; set; }

        /// <summary>Whether the dialog is centred on its owner.</summary>
        public bool CenterParent { get; set; }

        /// <summary>Whether &lt;a&gt; links are active.</summary>
        public bool EnableHyperlinks { get; set; }

        /// <summary>The main icon.</summary>
        public TaskDialogIcon MainIcon { get; set; }

        /// <summary>The buttons, in display order.</summary>
        public Collection<TaskDialogButton> Buttons { get; } = new();

        /// <summary>Raised when a link is clicked.</summary>
        public event EventHandler<HyperlinkClickedEventArgs> HyperlinkClicked;

        /// <summary>Shows the dialog modally and returns the clicked button, or null when it was cancelled.</summary>
        public TaskDialogButton ShowDialog(Window owner)
        {
            var page = new Forms.TaskDialogPage
            {
                Caption = WindowTitle,
                Text = Content,
                AllowCancel = AllowDialogCancellation,
                EnableLinks = EnableHyperlinks,
                Icon = MainIcon switch
                {
                    TaskDialogIcon.Information => Forms.TaskDialogIcon.Information,
                    TaskDialogIcon.Warning => Forms.TaskDialogIcon.Warning,
                    TaskDialogIcon.Error => Forms.TaskDialogIcon.Error,
                    _ => Forms.TaskDialogIcon.None,
                },
            };
            if (!string.IsNullOrEmpty(Footer)) page.Footnote = new Forms.TaskDialogFootnote(Footer);
            page.LinkClicked += (sender, e) => HyperlinkClicked?.Invoke(this, new HyperlinkClickedEventArgs(e.LinkHref));

            var map = Buttons.Select(b => (Button: b, Native: ToNative(b.ButtonType))).ToList();
            foreach (var (button, native) in map)
            {
                page.Buttons.Add(native);
                if (button.Default) page.DefaultButton = native;
            }

            var hwnd = owner is null ? IntPtr.Zero : new WindowInteropHelper(owner).Handle;
            // The WinForms task dialog activates comctl32 v6 for itself only once visual styles are enabled (as
            // Ookii's own dialog does); the WPF program has no manifest for it. Enabling again is a no-op.
            Forms.Application.EnableVisualStyles();
            var result = Forms.TaskDialog.ShowDialog(hwnd, page,
                CenterParent ? Forms.TaskDialogStartupLocation.CenterOwner : Forms.TaskDialogStartupLocation.CenterScreen);
            return map.FirstOrDefault(m => m.Native.Equals(result)).Button;
        }

        private static Forms.TaskDialogButton ToNative(ButtonType type) => type switch
        {
            ButtonType.Ok => Forms.TaskDialogButton.OK,
            ButtonType.Yes => Forms.TaskDialogButton.Yes,
            ButtonType.No => Forms.TaskDialogButton.No,
            ButtonType.Cancel => Forms.TaskDialogButton.Cancel,
            _ => new Forms.TaskDialogButton(type.ToString()),
        };

        /// <inheritdoc/>
        public void Dispose()
        {
            HyperlinkClicked = null;
        }
    }
}
