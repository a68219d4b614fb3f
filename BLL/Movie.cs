namespace BLL
{
    /* Model for pairs: Movie Name - > Movie Path */
    public class Movie
    {
        /// <summary>
        /// Leaves Path and Name null until assigned.
        /// </summary>
        public Movie()
        {

        }

        /* Movie Path */
        public string Path { get; set; }

        /* Movie Name */
        public string Name { get; set; }
    }

}
