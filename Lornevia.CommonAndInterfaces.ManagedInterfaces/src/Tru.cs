/*
 * Holds one Tru's id, its IP, physical and Ipmish address strings, and a contact flag.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Class storing TRU data.
    /// </summary>
    public class Tru
    {
        /// <summary>
        /// The id is readonly and set only by the constructor. The addresses stay writable, and
        /// Contact is false until assigned.
        /// </summary>
        private readonly int _id;                

        public Tru(int id, string ipAddress, string physicalAddress, string ipmishAddress)
        {
            _id = id;
            IpAddress = ipAddress;
            PhysicalAddress = physicalAddress;
            IpmishAddress = ipmishAddress;
        }

        public int Id
        {
            get { return _id; }
        }

        public string IpAddress { get; set; }
        public string PhysicalAddress { get; set; }
        public bool Contact { get; set; }
        public string IpmishAddress { get; set; }
    }
}
