namespace BLL
{
    /* Model for collection movie objects, list with movies */
    public class MovieCollection : System.Collections.ObjectModel.ObservableCollection<Movie>
    {
        /// <summary>
        /// Being an ObservableCollection, adding or removing movies raises change notifications for
        /// bound views.
        /// </summary>
        public MovieCollection()
        {

        }
    }
}
