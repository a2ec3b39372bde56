/*
 * Test's constructor creates an empty ZyqadObjectCollector and a ZyqadObject as local variables.
 */
using System.Windows.Forms;

namespace ABECostMapper
{
    class Test
    {
        public Test()
        {
            ZyqadObjectCollector objZyqadObjects = new ZyqadObjectCollector();
            ZyqadObject objZyqadObject = new ZyqadObject();
        }
    }
}
