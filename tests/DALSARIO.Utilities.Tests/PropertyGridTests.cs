using System.ComponentModel;
using System.Linq;
using DALSARIO.Utilities.Property_Grid;
using Xunit;

namespace DALSARIO.Utilities.Tests
{
    public class PropertyGridTests
    {
        /// <summary>
        /// The converter attribute is what lets a property grid apply ordering, renaming and hiding
        /// to this type.
        /// </summary>
        [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
        public class Manhole
        {
            [PropertyOrder(2)] public double Depth { get; set; }

            [PropertyOrder(1), DisplayName("Cover level")] public double Cover { get; set; }

            /// <summary>
            /// Invert shares order 1 with Cover and is expected after it. Properties without an
            /// order come first.
            /// </summary>
            [PropertyOrder(1), PropertyAttributesProvider(nameof(LockInvert))] public double Invert { get; set; }

            /// <summary>
            /// Browsable(false) keeps Internal out of the converter's list.
            /// </summary>
            [Browsable(false)] public string Internal { get; set; }

            [Category("Mark")] public string Name { get; set; }

            public bool Locked { get; set; }

            /// <summary>
            /// The provider is found by name even though it is private. It runs against the
            /// instance, so Locked set before GetProperties makes Invert read-only.
            /// </summary>
            private void LockInvert(PropertyAttributes attributes)
            {
                attributes.IsReadOnly = Locked;
                attributes.Description = "Invert level";
            }
        }

        [Fact]
        public void DeluxeConverterOrdersRenamesAndHidesProperties()
        {
            var manhole = new Manhole { Locked = true };
            var properties = new PropertiesDeluxeTypeConverter().GetProperties(null, manhole, null);

            Assert.Equal(new[] { "Locked", "Name", "Cover", "Invert", "Depth" }, properties.Cast<PropertyDescriptor>().Select(p => p.Name));
            Assert.Equal("Cover level", properties["Cover"].DisplayName);
            Assert.True(properties["Invert"].IsReadOnly);
            Assert.Equal("Invert level", properties["Invert"].Description);
            Assert.Equal("Mark", properties["Name"].Category);

            properties["Depth"].SetValue(manhole, 2.5);
            Assert.Equal(2.5, manhole.Depth);
        }

        [Fact]
        public void ConfigurableObjectShowsOnlyChosenProperties()
        {
            // Names that match no property are ignored rather than rejected.
            var shown = new ConfigurablePropertyGridObject(new Manhole()).ShowProperties("Depth", "Unknown");
            Assert.Equal(new[] { "Depth" }, shown.GetProperties().Cast<PropertyDescriptor>().Select(p => p.Name));

            var hidden = new ConfigurablePropertyGridObject(new Manhole()).HidePropertiesByAttribute<CategoryAttribute>(c => c.Category == "Mark");
            Assert.DoesNotContain("Name", hidden.GetProperties().Cast<PropertyDescriptor>().Select(p => p.Name));
            Assert.Contains("Depth", hidden.GetProperties().Cast<PropertyDescriptor>().Select(p => p.Name));
        }

        public class Label
        {
            public string Text { get; set; }
        }

        [Fact]
        public void AggregateObjectRoutesEditsToTheOwner()
        {
            var manhole = new Manhole();
            var label = new Label();
            var aggregate = new AggregatePropertyGridObject(manhole, label);
            var properties = aggregate.GetProperties();

            // GetPropertyOwner returns the object that declares the property, so edits reach the
            // right instance.
            Assert.Same(label, aggregate.GetPropertyOwner(properties["Text"]));
            Assert.Same(manhole, aggregate.GetPropertyOwner(properties["Depth"]));
        }

        [Fact]
        public void YesNoTextConvertsToBoolean()
        {
            var converter = new YesNoConverter();
            Assert.Equal(true, converter.ConvertFrom("Yes"));
            Assert.Equal(false, converter.ConvertFrom("No"));
            // Plain boolean text is still accepted alongside Yes and No.
            Assert.Equal(true, converter.ConvertFrom("true"));
        }
    }
}
