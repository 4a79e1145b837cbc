/*
 * Plain holder for one display row of the complaint list, filled by CustomListAdapter and read by
 * GetView.
 */
namespace ServiceTechnician
{
    public class clsList
    {
        public string CustomerName { get; set; }
        public string Area { get; set; }
        public string MobileNo { get; set; }
        /// <summary>
        /// Holds the queue position as preformatted text such as "2/7".
        /// </summary>
        public string Counter { get; set; }
        public string ComplaintCode { get; set; }
        public string ProductDetails { get; set; }
        public string Address { get; set; }
        

    }

    
}
