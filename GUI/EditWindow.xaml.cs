/*
 * Edits the saved info-cache XML for one disc: its title and whether its cover-parameter tags are
 * kept. The caller sets DvdId before showing the window. Window_Loaded builds the cache file path
 * from that id, reads the file into an InfoCache and sets up the check boxes. btnSave_Click later
 * passes that same InfoCache and the edited values to Xml.EditDvdInfoCacheXml.
 */
using System;
using System.IO;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using BLL;
using UTIL;

namespace GUI
{
    /// <summary>
    /// Interaction logic for EditWindow.xaml
    /// </summary>
    public partial class EditWindow : Window
    {
        //PROPERTIES
        public string InfoCacheLocation { get; set;}
        public string DvdId { get; set;}
                
        //VARIABLES
        InfoCache currentinfocache;
        string defaultInfoCacheLocation = @"{0}\Users\{1}\AppData\Roaming\Microsoft\eHome\DvdInfoCache";

        public EditWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if(DvdId.Length == 0)
            {
                throw new ApplicationException("DvdId has not been set");
            }

            // Title is used as the format string, so a {0} placeholder in the window title
            // receives the DvdId.
            Title = String.Format(Title, DvdId);

            string username = Environment.UserName;
            string drive = Environment.GetEnvironmentVariable("SystemDrive");
            string infocachelocation = String.Format(defaultInfoCacheLocation, drive, username);

            // Pipe characters in the id become hyphens in the file name, so id AB|CD maps to
            // AB-CD.xml.
            string infocachefilepath = String.Format(@"{0}\{1}.xml", infocachelocation, DvdId.Replace("|", "-"));

            if (!File.Exists(infocachefilepath))
            {
                MessageBox.Show("The DvdInfoCache file could not be found");
                Close();
                return;
            }

            InfoCache ic = new InfoCache();
            ic.DvdInfoCacheFilePath = infocachefilepath;

            Xml.ReadDvdInfoCacheXml(ref ic);

            txtMovieTitle.Text = ic.Title;

            // A box is disabled when its tag is absent and starts checked when present, so only
            // tags that exist can be offered for removal.
            if (!ic.IsLargeCoverParamsSet)
            {
                chkLargeCoverParam.IsEnabled = false;
            }
            else
            {
                chkLargeCoverParam.IsChecked = true;
            }

            if (!ic.IsSmallCoverParamsSet)
            {
                chkSmallCoverParam.IsEnabled = false;
            }
            else
            {
                chkSmallCoverParam.IsChecked = true;
            } 
            
            // Set only after a full load; if the window closed early the field stays null and Save
            // writes nothing.
            currentinfocache = ic;         
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The confirmation is asked only when an enabled box is checked, since only then does
            // saving remove tags.
            if((chkLargeCoverParam.IsEnabled && chkLargeCoverParam.IsChecked == true) || (chkSmallCoverParam.IsEnabled && chkSmallCoverParam.IsChecked == true))
            {
                MessageBoxResult result = MessageBox.Show("Removal of the CoverParam tags from the Xml cannot be undone.\r\n\r\nContinue?", "DvdIdRetriever", MessageBoxButton.YesNo);

                if (result == MessageBoxResult.No)
                {
                    return;
                }
            }

            if(currentinfocache != null)
            {
                Xml.EditDvdInfoCacheXml(currentinfocache, txtMovieTitle.Text, chkLargeCoverParam.IsChecked.Value, chkSmallCoverParam.IsChecked.Value);
            }
        
            Close();
        }
    }
}
