using System.Runtime.InteropServices;

using KNmGrutuBD;
using Xunit;

namespace KNmGrutuBD.Tests
{
    public class KNmGrutuTests
    {
        [Fact]
        public void CallBeforeSetAppserverIsACOMException()
        {
            object dataOut;
            Assert.Throws<COMException>(() => new KNmGrutu().Generic(new object[] { "x" }, out dataOut));
        }
    }
}
