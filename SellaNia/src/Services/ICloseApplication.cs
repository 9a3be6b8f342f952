/*
 * Single-method contract for a call that closes the application.
 */
namespace SellaNia.Services
{
    public interface ICloseApplication
    {
        void CloseApplication();
    }
}
