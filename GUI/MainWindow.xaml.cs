/*
 * Lists each subfolder of a chosen movie folder as a movie, searches for its title on the DvdXml
 * site in an embedded browser, and reads the disc id from the rendered result page. Selecting a
 * movie fills the title and search boxes and shows any dvdid.xml already in its folder. The web id
 * can then be written to that folder, or the file can be deleted, or the matching info cache can
 * be edited in EditWindow. Logging in posts credentials through the browser and stores the
 * previous page in cachedSiteUri so the load handler can return to it.
 */
using System;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;

using System.Windows;
using System.Windows.Navigation;
using mshtml;
using System.Web;

using BLL;
using UTIL;


namespace GUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        //DvdXml Search url
        string searchurl = @"http://www.dvdxml.com/search.php?q={0}&t=1";

        //Page to show again once the login post has loaded
        Uri cachedSiteUri;

        #region MAINWINDOW EVENT HANDLERS

        public MainWindow()
        {
            InitializeComponent();

            // Folders are loaded at startup only when the folder box already holds an existing
            // path.
            if (this.txtMovieFolder.Text.Length > 0 && Directory.Exists(this.txtMovieFolder.Text))
            {
                this.LoadMovies(this.txtMovieFolder.Text);
            }
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

            if (this.txtMovieFolder.Text.Length > 0 && Directory.Exists(this.txtMovieFolder.Text))
            {
                fbd.SelectedPath = this.txtMovieFolder.Text;
            }

            System.Windows.Forms.DialogResult result = fbd.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                this.LoadMovies(fbd.SelectedPath);
                this.txtMovieFolder.Text = fbd.SelectedPath;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Replaces the list contents in place, so ItemsSource must already be a MovieCollection.
        /// Each immediate subfolder becomes one movie named by its last path segment, so
        /// G:\Movies\Alien gives Alien. Files and deeper folders are not listed.
        /// </summary>
        private void LoadMovies(string MovieFolderPath)
        {
            MovieCollection mc = (MovieCollection)this.lvwMovies.ItemsSource;
            mc.Clear();

            string[] folders = Directory.GetDirectories(MovieFolderPath);
            
            foreach (string f in folders)
            {
                Movie m = new Movie();
                m.Path = f;
                m.Name = Path.GetFileName(f);
                mc.Add(m);
            }
        }

        /// <summary>
        /// Runs after every page load. A non-null cachedSiteUri means this load is the login post
        /// response, so the field is cleared before navigating back; the following load is then
        /// parsed normally instead of looping.
        /// </summary>
        public void WebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            //Reset the browsers location after the login post
            if (cachedSiteUri != null)
            {
                Uri uri = cachedSiteUri;
                cachedSiteUri = null;
                this.WebBrowser.Navigate(uri);
                return;
            }

            //http://stackoverflow.com/questions/655453/wpf-webbrowser-control-get-elements-after-document-is-rendered
            mshtml.IHTMLDocument2 htmlDoc = WebBrowser.Document as mshtml.IHTMLDocument2;
            // Parsing uses the rendered body markup, so the string matches below must equal it
            // exactly, including case and attribute order.
            string body = htmlDoc.body.innerHTML;

            //Check if the client is signed in by looking out for the login button
            if(body.Contains(@"<INPUT class=button value=Login type=submit name=userlogin>"))
            {
                lblStatus.Content = "Not logged in";
                lblStatus.Visibility = Visibility.Visible;
                return;
            }

            lblStatus.Visibility = Visibility.Hidden;

            //DvdId
            if (body.Contains(@"<TD><B>Dvdid: </B>"))
            {
                // 18 is the length of the marker, so pos points just past it; for <TD><B>Dvdid:
                // </B>12|34</TD> the id is 12|34.
                int pos = body.IndexOf(@"<TD><B>Dvdid: </B>") + 18;
                int endPos = body.IndexOf(@"</TD>", pos);

                string id = body.Substring(pos, endPos - pos);

                lblWebDvdIdValue.Content = id;
            }
            else
            {
                // Cleared when no id is on the page, so an id from an earlier page cannot be
                // written.
                lblWebDvdIdValue.Content = string.Empty;
            }
        }

        #endregion

        #region BUTTON EVENT HANDLERS

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // A selected movie is required even though the search uses only the criteria text.
            if (this.lvwMovies.SelectedItems.Count == 0)
            {
                return;
            }

            MovieSearch();
        }

        private void MovieSearch()
        {
            string criteria = txtSearchCriteria.Text;
            criteria = criteria.Replace("'", ""); // Apostrophes are problematic and can be removed
            // Spaces become plus signs, so Ocean's Eleven is sent as Oceans+Eleven in the q
            // parameter.
            criteria = HttpUtility.UrlEncode(criteria);

            this.WebBrowser.Navigate(new Uri(string.Format(searchurl, criteria)));
        }

        private void lvwMovies_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(lvwMovies.SelectedItems.Count == 0)
            {
                return;
            }

            Movie m = (Movie)this.lvwMovies.SelectedItems[0];
            this.txtMovieTitle.Text = m.Name;
            this.txtSearchCriteria.Text = m.Name;
            this.EnableDvdIdDeleteButton(m);
        }

        private void lvwMovies_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if(lvwMovies.SelectedItems.Count == 0)
            {
                return;
            }

            Movie m = (Movie)this.lvwMovies.SelectedItems[0];
            this.txtMovieTitle.Text = m.Name;
            this.txtSearchCriteria.Text = m.Name;
            this.EnableDvdIdDeleteButton(m);
            // Same as a selection change, plus an immediate search.
            this.MovieSearch();
        }

        /// <summary>
        /// Clears the label and the delete button, then takes the first file in the movie folder
        /// whose full path contains dvdid.xml, shows the id read from it and enables deletion. With
        /// no such file, both stay cleared. The test is a case-sensitive substring match, so
        /// Alien.dvdid.xml matches.
        /// </summary>
        private void EnableDvdIdDeleteButton(Movie Movie)
        {
            this.lblCurrentDvdIdValue.Content = string.Empty;
            btnDeleteDvdId.IsEnabled = false;

            string[] files = Directory.GetFiles(Movie.Path);
            foreach (string fpath in files)
            { 
                if (fpath.Contains("dvdid.xml"))
	            {
		            this.lblCurrentDvdIdValue.Content = Xml.ReadDvdId(fpath);
                    btnDeleteDvdId.IsEnabled = true;
                    break;
	            }
                else
                {
                    this.lblCurrentDvdIdValue.Content = string.Empty;
                    btnDeleteDvdId.IsEnabled = false;
                }
            }
        }

        private void btnWriteDvdId_Click(object sender, RoutedEventArgs e)
        {
            if (this.lvwMovies.SelectedItems.Count == 0)
            {
                return;
            }

            // A web id exists only after a result page has been parsed, which needs a signed-in
            // session.
            if (this.lblWebDvdIdValue.Content == null || this.lblWebDvdIdValue.Content.ToString().Length == 0)
            {
                MessageBox.Show("There is no DvdId to write.\r\n\r\nAre you signed into DvdXml.com?");
                return;
            }

            Movie m = (Movie)this.lvwMovies.SelectedItems[0];
            bool success = false;

            //Test the files in the dir to see if DvdId Xml already exists
            string path = string.Empty;
            // Uses the same first-match search as EnableDvdIdDeleteButton; a file that is found is
            // overwritten in place after confirmation.
            string[] files = Directory.GetFiles(m.Path);
            foreach (string fpath in files)
            {
                if (fpath.Contains("dvdid.xml"))
                {
                    path = fpath;
                    break;
                }
            }

            if (path.Length > 0)
            {
                MessageBoxResult result = MessageBox.Show("An existing DVDID File already exists.\r\n\r\nOverwrite?", "DVDID Tool", MessageBoxButton.YesNo);

                if (result == MessageBoxResult.No)
                {
                    return;
                }
            }
            else
            {
                // With no existing file, the new one is named after the folder, e.g.
                // G:\Movies\Alien\Alien.dvdid.xml.
                path = string.Format(@"{0}\{1}.dvdid.xml", m.Path, m.Name);
            }

            // The title comes from the editable title box, so changes made there are written.
            success = Xml.WriteDVDIDXml(this.txtMovieTitle.Text, this.lblWebDvdIdValue.Content.ToString(), path);

            // Refreshed before reporting the result so the label and button match what is now on
            // disk.
            this.EnableDvdIdDeleteButton(m);

            if (!success)
            {
                MessageBox.Show("Failed to write DvdId Xml");
            }
        }

        private void btnDeleteDvdId_Click(object sender, RoutedEventArgs e)
        {
            if (this.lvwMovies.SelectedItems.Count == 0)
            {
                return;
            }

            Movie m = (Movie)this.lvwMovies.SelectedItems[0];

            //Test the files in the dir to see if DvdId Xml already exists
            string path = string.Empty;
            string[] files = Directory.GetFiles(m.Path);
            foreach (string fpath in files)
            {
                if (fpath.Contains("dvdid.xml"))
                {
                    path = fpath;
                    break;
                }
            }

            // With no dvdid.xml present the click does nothing.
            if (path.Length > 0)
            {
                MessageBoxResult result = MessageBox.Show("Are you sure you want to delete the existing dvdid.xml file?", "DVDID Tool", MessageBoxButton.YesNo);

                if (result == MessageBoxResult.No)
                {
                    return;
                }

                try
                {
                    File.Delete(path);
                    EnableDvdIdDeleteButton(m);
                }
                catch (Exception ex)
                {
                    // A failed delete shows the full exception text and leaves the display
                    // unchanged.
                    System.Windows.MessageBox.Show(ex.ToString());
                }
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            bool noDvdIdSaved = false;
            if (lblCurrentDvdIdValue.Content == null)
            {
                noDvdIdSaved = true;
            }
            else if (lblCurrentDvdIdValue.Content.ToString().Length == 0)
            {
                noDvdIdSaved = true;
            }

            // The label is empty when the folder has no dvdid.xml, and EditWindow throws on an
            // empty DvdId, so the edit is refused here.
            if (noDvdIdSaved)
            {
                MessageBox.Show("Cannot edit the DvdInfoCache file for this movie.\r\n\r\nNo DvdId has been saved.");
                return;
            }

            EditWindow ew = new EditWindow();
            // DvdId must be set before ShowDialog because EditWindow reads it when it loads.
            ew.DvdId = this.lblCurrentDvdIdValue.Content.ToString();
            ew.ShowDialog();
        }

        #endregion

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            LoginDetailsWindow ldw = new LoginDetailsWindow();
            bool? result = ldw.ShowDialog();

            // Nothing is posted unless the dialog returned true.
            if (result == false || result == null)
            {
                return;
            }

            //WPF Webbrowser does not naturally post (getting round this found here: http://stackoverflow.com/questions/536262/navigation-to-a-post-request-url-in-wpf-webbrowser-tm)

            //Store the current page
            cachedSiteUri = this.WebBrowser.Source;

            //Do the login post
            string postData = string.Format(@"username={0}&userpass={1}&userlogin=Login", HttpUtility.UrlEncode(ldw.Username), HttpUtility.UrlEncode(ldw.Password));
            // Content-Length must count UTF-8 bytes rather than characters, because non-ASCII
            // input encodes to more bytes than characters.
            byte[] postDataBytes = Encoding.UTF8.GetBytes(postData);
            // The trailing blank line ends the header block.
            string additionalHeaders = @"Content-Type: application/x-www-form-urlencoded" + "\r\n" + "Content-Length: " + postDataBytes.Length + "\r\n\r\n";
            // Supplying body bytes and headers makes the browser send a form POST. Its response is
            // the load that WebBrowser_LoadCompleted skips before returning to the stored page.
            this.WebBrowser.Navigate(new Uri("https://www.dvdxml.com/news.php"), null, postDataBytes, additionalHeaders);
        }
    }
}
