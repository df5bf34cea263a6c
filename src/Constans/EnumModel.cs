/*
 * The nested enum is private, so only EnumModel can use it.
 */
namespace VelvoLio.Constans
{
    public class EnumModel
    {
        private enum EnumModule
        { 
            s ,
            f ,
            u ,
            p
        }
    }
}
