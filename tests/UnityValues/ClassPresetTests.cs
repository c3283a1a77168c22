/*
 * Checks ClassPresetUtil.CreatePreset: an int gives one entry holding a
 * TalbevikPresetPropertyValue_int with that value, while a float has no handler and throws an
 * Exception saying so.
 */
using System;
using UnityEngine;
using Xunit;

public class ClassPresetTests
{
    [Fact]
    public void APresetOfAnIntHoldsItsValueAndAValueTypeWithoutHandlerIsRefused()
    {
        using (var util = new ClassPresetUtil())
        {
            var preset = util.CreatePreset(7);
            var value = Assert.IsType<TalbevikPresetPropertyValue_int>(Assert.Single(preset).value);
            Assert.Equal(7, value.value);
            Assert.Contains("Cannot handle", Assert.Throws<Exception>(() => util.CreatePreset(2.5f)).Message);
        }
    }
}
