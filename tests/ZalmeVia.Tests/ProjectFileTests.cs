/*
 * Checks that RotorProjectBinder resolves a list of the application's own DiameterModel, whatever
 * assembly version the name carries, and refuses any other type with a SerializationException.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Xunit;
using ZalmeVia.Models;

namespace ZalmeVia.Tests
{
    public class ProjectFileTests
    {
        [Fact]
        public void A_project_file_may_name_its_own_types_under_any_version_and_nothing_else()
        {
            var binder = new RotorProjectBinder();
            string diameters = "System.Collections.Generic.List`1[[ZalmeVia.Models.DiameterModel, ZalmeVia, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]]";

            // Only the type name decides here; the assembly argument is mscorlib.
            Assert.Equal(typeof(List<DiameterModel>), binder.BindToType("mscorlib", diameters));
            Assert.Throws<SerializationException>(() => binder.BindToType("mscorlib", "System.Collections.ArrayList"));
        }
    }
}
