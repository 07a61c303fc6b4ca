/*
 * Runs a WPF window that adds a chosen file to a download manager through
 * DownloadManagerInstaller, using a page, group, product, version and file path taken from the
 * form. When the window loads it checks whether a manager is available, and if not it disables the
 * inputs and shows a message. On add, a new installer is built from the fields; the window closes
 * on success or shows the installer's Msg on failure.
 */
using System;
using System.Windows;
using ER.DownloadManagerApp;
using ER;

using Microsoft.Win32;
using System.IO;

namespace DownloadManagerApplication
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            Loaded += MainWindow_Loaded;

            

        }

        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Lifts the window by its own height, clamped at 0 so it never goes above the screen
            // top.
            Top = Top - this.Height;
            if (Top < 0)
            {
                Top = 0;
            }
            // Turning Topmost on and then off brings the window to the front once without keeping
            // it pinned above other windows.
            Topmost = true;
            Topmost = false;
            

            DownloadManagerInstaller dm = new DownloadManagerInstaller();
            // ProductComboBox, ProductTextBox and CloseButton are left enabled here.
            if (!dm.CheckIsAvailable())
            {
                ExceptionLabel.Text = "\t\tNO DOWNLOAD MANAGER DETECTED!\n\t\tYou need to run this on your VMS management server!";
                PageComboBox.IsEnabled = false;
                BrowseButton.IsEnabled = false;
                OpenManagerButton.IsEnabled = false;
                AddToManagerButton.IsEnabled = false;
                GroupTextBox.IsEnabled = false;
                FileTextBox.IsEnabled = false;
                VersionTextBox.IsEnabled = false;
            }
            
        }

        private void OpenManagerButton_Click(object sender, RoutedEventArgs e)
        {
            DownloadManagerInstaller dmInstaller = new DownloadManagerInstaller();
            dmInstaller.OpenDownloadManager();
        }

        private void AddToManagerButton_Click(object sender, RoutedEventArgs e)
        {
            bool isMultipleItems = false;
            // Index 1 is the entry that ProductComboBox_SelectionChanged prefills, and it is the
            // only one sent as multiple items.
            if (ProductComboBox.SelectedIndex == 1)
            {
                isMultipleItems = true;
            }

            // The constructor does the work itself, so HasError and Msg can be read straight after
            // it.
            DownloadManagerInstaller dmInstaller = new DownloadManagerInstaller(PageComboBox.SelectedItem.ToString().ToLower(),
                GroupTextBox.Text,
                ProductTextBox.Text,
                VersionTextBox.Text,
                FileTextBox.Text, false, isMultipleItems);

            // Check success
            if (!dmInstaller.HasError)
            {
                Close();
            } else
            {
                ExceptionLabel.Text = dmInstaller.Msg;
            }


        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Title = "Select File",
                Filter = "All Files|*.*"
            };

            // ShowDialog returns a nullable bool, and only an explicit true copies the path, so
            // cancelling leaves the text as it was.
            if (openFileDialog.ShowDialog() == true)
            {
                FileTextBox.Text = openFileDialog.FileName;
            }
        }

        private void ProductComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // XProtect Smart Client
            if (ProductComboBox.SelectedIndex == 1)
            {
                // Only index 1 prefills the fields; other selections leave them as they are.
                GroupTextBox.Text = "XProtect Smart Client Installer";
                ProductTextBox.Text = "";
                VersionTextBox.Text = "2025 R3";
            }
            
        }
    }
}
