using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using VPDWX.Properties;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The dashboard over VmMainWindow: the commands, the four machine slots of its
    /// MachineStatusViewModel, the selected machine and the panel of its model's ViewModel. It
    /// opens the windows that VmMainWindow's messages name.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>The number of machine slots.</summary>
        private const int SlotCount = 4;

        public MainWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            for (int index = 0; index < SlotCount; index++)
            {
                SlotPanel.Children.Add(CreateSlot(index));
            }
            UpdateResizeMode();
        }

        /// <summary>
        /// One slot: the machine's picture, names, status and job progress, bound to the slot's
        /// entries of MachineStatusViewModel's lists, with its commands given the slot's index; the
        /// pause, resume and reset buttons show only for a model that offers them.
        /// </summary>
        private static FrameworkElement CreateSlot(int index)
        {
            string entry = "[" + index + "]";
            string parameter = index.ToString();
            var slot = new StackPanel { Margin = new Thickness(0, 0, 12, 0), MinWidth = 160 };
            slot.SetBinding(VisibilityProperty, new Binding("MachineStatusViewModel.DisplayedMachine" + entry) { Converter = new BooleanToVisibleCollapsedConverter() });

            var image = new Image { Width = 96, Height = 64, HorizontalAlignment = HorizontalAlignment.Left };
            image.SetBinding(Image.SourceProperty, "MachineStatusViewModel.DisplayedMachineImage2" + entry);
            slot.Children.Add(image);
            foreach (string list in new[] { "PrinterNameList", "NicknameList", "PortNameList", "SimpleStatusText2", "JobTimeStringList" })
            {
                var text = new TextBlock();
                text.SetBinding(TextBlock.TextProperty, "MachineStatusViewModel." + list + entry);
                if (list == "SimpleStatusText2")
                {
                    text.SetBinding(TextBlock.ForegroundProperty, "MachineStatusViewModel.SimpleStatusTextColor2" + entry);
                }
                slot.Children.Add(text);
            }
            var progress = new ProgressBar { Height = 10 };
            progress.SetBinding(System.Windows.Controls.Primitives.RangeBase.ValueProperty, new Binding("MachineStatusViewModel.JobProgressPercentList" + entry) { Mode = BindingMode.OneWay });
            slot.Children.Add(progress);

            var buttons = new WrapPanel { MaxWidth = 200 };
            foreach (var command in new[]
            {
                new { Label = "Select", Command = "SelectedMachineCommand", Enabled = (string)null, Available = (string)null },
                new { Label = "Cancel", Command = "CancelOperationCommand", Enabled = "CanCancelOperationList", Available = (string)null },
                new { Label = "Pause", Command = "PauseJobCommand", Enabled = "CanPauseJobList", Available = "IsAvailablePauseJobList" },
                new { Label = "Resume", Command = "ResumeJobCommand", Enabled = "CanResumeJobList", Available = "IsAvailablePauseJobList" },
                new { Label = "Reset", Command = "ResetCommand", Enabled = "CanResetList", Available = "IsAvailableResetMachineList" },
                new { Label = "Image", Command = "ChangeMachineImageCommand2", Enabled = (string)null, Available = (string)null },
                new { Label = "Default image", Command = "ResetMachineImageCommand2", Enabled = (string)null, Available = (string)null },
            })
            {
                var button = new Button { Content = command.Label, Padding = new Thickness(6, 1, 6, 1), Margin = new Thickness(0, 4, 4, 0), CommandParameter = parameter };
                button.SetBinding(Button.CommandProperty, "MachineStatusViewModel." + command.Command);
                if (command.Enabled != null)
                {
                    button.SetBinding(IsEnabledProperty, "MachineStatusViewModel." + command.Enabled + entry);
                }
                if (command.Available != null)
                {
                    button.SetBinding(VisibilityProperty, new Binding("MachineStatusViewModel." + command.Available + entry) { Converter = new BooleanToVisibleCollapsedConverter() });
                }
                buttons.Children.Add(button);
            }
            slot.Children.Add(buttons);
            return slot;
        }

        /// <summary>
        /// Follows the layout setting: side by side slots in a window that may be resized, or
        /// slots one under another in a window sized to them.
        /// </summary>
        public void UpdateResizeMode()
        {
            bool horizontal = Settings.Default.LayoutOrientation == LayoutOrientation.Horizontal;
            SlotPanel.Orientation = horizontal ? Orientation.Horizontal : Orientation.Vertical;
            ResizeMode = horizontal ? ResizeMode.CanResize : ResizeMode.CanMinimize;
        }

        #region Window placement

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// A window's shown state and its normal, minimized and maximized positions (user32).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPLACEMENT
        {
            public int length;
            public int flags;
            public int showCmd;
            public POINT minPosition;
            public POINT maxPosition;
            public RECT normalPosition;
        }

        public static class NativeMethods
        {
            [DllImport("user32.dll", SetLastError = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

            [DllImport("user32.dll", SetLastError = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);
        }

        #endregion
    }
}
