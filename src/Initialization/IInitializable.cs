/*
 * Two-phase start of a service: Initialize begins and reports through its callback once the
 * service is ready; Deinitialize stops it.
 */
namespace Initialization
{
    public interface IInitializable
    {
        bool Initialized { get; }

        void Initialize(System.Action initialized);

        void Deinitialize();
    }
}
