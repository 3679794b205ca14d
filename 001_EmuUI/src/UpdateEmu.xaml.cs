/*
 * Shows a modal, always-on-top window that compares the installed and latest versions and lets the
 * user download or postpone. ShowUpdateWindow builds the window and blocks on it. The buttons set
 * _userPressedDownload and close the window, and OnClosing turns that flag into a call to one of
 * the two caller-supplied callbacks.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace Emu.UI
{
    public partial class UpdateEmu : Window
    {
        /// <summary>
        /// Stays false unless the download page was opened, so any other close, including the
        /// title-bar button, is treated as remind me later.
        /// </summary>
        private bool _userPressedDownload;
        private Action _remindMeLaterCallback;
        private Action _downloadClickedCallback;

        public static void ShowUpdateWindow(string userVersion, string latestVersion, Action remindMeLaterCallback, Action downloadClickedCallback)
        {
            var updateEmu = new UpdateEmu(remindMeLaterCallback, downloadClickedCallback)
            {
                Topmost = true,
                lblInstalledVersion = { Content = string.Format("Installed version: {0}", userVersion) },
                lblLatestVersion = { Content = string.Format("Latest version: {0}", latestVersion) }
            };

            // ShowDialog blocks until the window closes, and by then OnClosing has already run the
            // chosen callback.
            updateEmu.ShowDialog();
        }


        private string server = "https://updates.example";

        public UpdateEmu(Action remindMeLaterCallback, Action downloadClickedCallback)
        {
            _remindMeLaterCallback = remindMeLaterCallback;
            _downloadClickedCallback = downloadClickedCallback;
            InitializeComponent();
        }

        /// <summary>
        /// Leaves both callbacks null, so the null-conditional calls in OnClosing do nothing.
        /// </summary>
        public UpdateEmu()
        {
            
            InitializeComponent();
        }

        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If Process.Start throws, the flag stays false and the window stays open while
                // the error message is shown.
                Process.Start(string.Format(server + "/api/emu-installer"));
                _userPressedDownload = true;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error occured when trying to open Emu website: {0}", ex.Message));
            }
        }

        private void btnRemindMeLater_Click(object sender, RoutedEventArgs e)
        {
            _userPressedDownload = false;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (_userPressedDownload)
            {
                _downloadClickedCallback?.Invoke();
            }
            else
            {
                _remindMeLaterCallback?.Invoke();
            }
            
            base.OnClosing(e);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // The address is built from server, not taken from the hyperlink's own URI in e.
                Process.Start(string.Format(server + "/api/releasenotes"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error occured when trying to open Emu website: {0}", ex.Message));
            }
        }
    }
}
