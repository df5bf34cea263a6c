/*
 * Plain holder for one face entry's code, description and source. Unlike the response models, it
 * has no DataContract or DataMember attributes and raises no change events.
 */
namespace VelvoLio.Model
{
    public class FaceModel
    {
        // 表情编码
        private string _code;
        // 表情含义
        private string _describe;
        // 资源地址
        private string _src;

        public FaceModel() {}

        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        public string Describe
        {
            get { return _describe; }
            set { _describe = value; }
        }

        public string Src
        {
            get { return _src; }
            set { _src = value; }
        }
    }
}
