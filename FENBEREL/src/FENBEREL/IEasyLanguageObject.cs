/*
 * Empty class; UseGvData passes a null reference of it to native boolean reads.
 */
namespace FENBEREL
{
    public class IEasyLanguageObject
    {
        public IEasyLanguageObject() { }
    }
}
