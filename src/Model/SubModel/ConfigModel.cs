/*
 * Carries a set of configuration values that a data contract serializer maps from keys such as
 * "pb_big_image_width" and "remind_frequency" onto properties. Every value is kept as a string,
 * including those that read as widths, counts, hosts or a frequency, so any arithmetic or address
 * building must parse or combine them first. The properties are plain get/set pairs with no checks
 * or change notification. Values stay exactly as received, and a key absent from the input leaves
 * its property null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


using System.Runtime.Serialization;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class ConfigModel
    {
        private string _pbBigImageWidth;
        private string _pbSmallImageWidth;
        private string _pbMaxFloorTotalNum;
        private string _bigHeadImageHost;
        private string _smallHeadImageHost;
        private string _bigHeadImageWidth;
        private string _smallHeadImageWidth;
        private string _yijianfankuiFName;
        private string _yijianfankuiFId;
        private string _remindFrequency;

        [DataMember(Name = "pb_big_image_width")]
        public string PbBigImageWidth
        {
            get { return _pbBigImageWidth; }
            set { _pbBigImageWidth = value; }
        }

        [DataMember(Name = "pb_small_image_width")]
        public string PbSmallImageWidth
        {
            get { return _pbSmallImageWidth; }
            set { _pbSmallImageWidth = value; }
        }

        /// <summary>
        /// Held as text, so code that uses it as a limit must convert it and decide what a null or
        /// non-numeric value means.
        /// </summary>
        [DataMember(Name = "pb_max_floor_total_num")]
        public string PbMaxFloorTotalNum
        {
            get { return _pbMaxFloorTotalNum; }
            set { _pbMaxFloorTotalNum = value; }
        }

        [DataMember(Name = "big_head_image_host")]
        public string BigHeadImageHost
        {
            get { return _bigHeadImageHost; }
            set { _bigHeadImageHost = value; }
        }

        [DataMember(Name = "small_head_image_host")]
        public string SmallHeadImageHost
        {
            get { return _smallHeadImageHost; }
            set { _smallHeadImageHost = value; }
        }

        [DataMember(Name = "big_head_image_width")]
        public string BigHeadImageWidth
        {
            get { return _bigHeadImageWidth; }
            set { _bigHeadImageWidth = value; }
        }

        [DataMember(Name = "small_head_image_width")]
        public string SmallHeadImageWidth
        {
            get { return _smallHeadImageWidth; }
            set { _smallHeadImageWidth = value; }
        }

        [DataMember(Name = "yijianfankui_fname")]
        public string YijianfankuiFName
        {
            get { return _yijianfankuiFName; }
            set { _yijianfankuiFName = value; }
        }

        [DataMember(Name = "yijianfankui_fid")]
        public string YijianfankuiFId
        {
            get { return _yijianfankuiFId; }
            set { _yijianfankuiFId = value; }
        }

        /// <summary>
        /// Stored unparsed; the unit and meaning of the number are not set here.
        /// </summary>
        [DataMember(Name = "remind_frequency")]
        public string RemindFrequency
        {
            get { return _remindFrequency; }
            set { _remindFrequency = value; }
        }
    }
}
