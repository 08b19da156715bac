// Stand-in for the CSI wizard framework: the product's properties and the execution context in
// which the wizard's pages leave their values for later setup steps.
using System.Collections.Generic;

namespace CSI.Core
{
    public class PropertyBag
    {
        private static readonly PropertyBag _instance = new PropertyBag();

        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

        public static PropertyBag Instance
        {
            get { return _instance; }
        }

        public Dictionary<string, string> Properties
        {
            get { return _properties; }
        }
    }

    public class UIActivity
    {
        private static readonly UIActivity _uiInstance = new UIActivity();

        private readonly PropertyBag _executionContext = new PropertyBag();

        public static UIActivity UIInstance
        {
            get { return _uiInstance; }
        }

        public PropertyBag ExecutionContext
        {
            get { return _executionContext; }
        }
    }
}
