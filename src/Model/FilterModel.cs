/*
 * Plain holder for a filter choice: the IsGood value and a class id and name, all kept as strings.
 * It has no serializer attributes and no change notification, so a bound view is not told when a
 * value is set.
 */
namespace VelvoLio.Model
{
    public class FilterModel
    {
        private string _isGood;

        private string _classId;

        private string _className;

        public FilterModel() {}

        public string IsGood
        {
            get { return _isGood; }
            set { _isGood = value; }
        }

        public string ClassId
        {
            get { return _classId; }
            set { _classId = value; }
        }

        public string ClassName
        {
            get { return _className; }
            set { _className = value; }
        }
    }
}
