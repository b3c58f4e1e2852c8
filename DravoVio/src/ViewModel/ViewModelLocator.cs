using CommonServiceLocator;
using System.Windows;

namespace DravoVio.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Static, so every locator instance and MainStatic share a single MainViewModel.
        /// </summary>
        static MainViewModel _main;

        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            CreateMain();
        }


        /// <summary>
        /// Gets the Main property.
        /// </summary>
        public static MainViewModel MainStatic
        {
            get
            {
                // Recreates the main view model after ClearMain, so reading this property never
                // returns null.
                if (_main == null)
                {
                    CreateMain();
                }

                return _main;
            }
        }

        public MainViewModel Main
        {
            get
            {
                return MainStatic;
            }
        }


        /// <summary>
        /// Provides a deterministic way to delete the Main property.
        /// </summary>
        public static void ClearMain()
        {
            // Requires an existing instance; calling it twice without CreateMain in between
            // dereferences null.
            _main.Cleanup();
            _main = null;
        }

        /// <summary>
        /// Provides a deterministic way to create the Main property.
        /// </summary>
        public static void CreateMain()
        {
            // Does nothing if an instance already exists, so repeated calls keep the same view
            // model.
            if (_main == null)
            {
                _main = new MainViewModel();
            }
        }

        /// <summary>
        /// Cleans up all the resources.
        /// </summary>
        public static void Cleanup()
        {
            ClearMain();
        }


    }

}
