/*
 * Tests material objects. Initialize fills defaults converted by a Unit.ConvertFactor from the
 * default Unit to N, mm, t, s, K, and leaves values that are already set. A bilinear plastic's
 * hardening modulus is checked against a linear material's Young's modulus. Variables that refer
 * to a DesignVariable are linked within a Document3D and become plain numbers, new objects holding
 * the value last computed, when that DesignVariable is destroyed. Templates written and read
 * through the VariableTests helpers carry only some values. An Ogden material's term count has an
 * upper bound.
 */
using System;
using System.Collections.Generic;
using IXRANEX.Managed.Material;
using Xunit;

namespace IXRANEX.Managed.Tests
{
	public class MaterialTests
	{
		private static Unit.ConvertFactor ToMillimetreTonne()
		{
			// Converts from the default Unit to newton, millimetre, tonne, second and kelvin;
			// several tests share this factor.
			return new Unit.ConvertFactor(new Unit(), new Unit("N", "mm", "t", "s", "K"));
		}

		[Fact]
		public void InitializeGivesDefaultsInModelUnits()
		{
			Unit.ConvertFactor factor = ToMillimetreTonne();
			ISO iso = new ISO("S1");
			iso.Initialize(factor);
			Assert.Equal(2.0694e5, iso.YoungsModulus.Value, 6);
			// The model density times 1e9 is 7.83, so in tonne per cubic millimetre the default is
			// 7.83e-9.
			Assert.Equal(7.83, iso.Density.Value * 1e9, 9);
			// The reference temperature comes out as 27 without being scaled.
			Assert.Equal(27.0, iso.ReferenceTemperature.Value);
			NeoHookean neo = new NeoHookean("N1");
			neo.Initialize(factor);
			Assert.Equal(0.136775, neo.C10.Value, 12);
			PlasticBilinear plastic = new PlasticBilinear("P1");
			plastic.Initialize(factor);
			Assert.Equal(103.405, plastic.InitialYieldingStress.Value, 9);
			Assert.Equal(43260.0, plastic.PlasticHardeningModulus.Value, 6);
			Ogden ogden = new Ogden("O1");
			ogden.Initialize(factor);
			Assert.Equal(3, ogden.CountOfContents);
			Assert.Equal(-0.01, ogden[2].Mu.Value, 12);
			Ortho ortho = new Ortho("O1");
			ortho.Initialize(factor);
			// The defaults are only required to give a product of the two Poisson ratios below 1.
			Assert.True(ortho.PoissonRatio1.Value * ortho.PoissonRatio2.Value < 1);
		}

		[Fact]
		public void InitializeFallsBackWithoutFactorAndKeepsSetValues()
		{
			ISO iso = new ISO("S1");
			// With no factor, the defaults are left unconverted: Young's modulus keeps the text
			// "1.0" and thermal conductivity is 60.5.
			iso.Initialize(null);
			Assert.Equal("1.0", iso.YoungsModulus.String);
			Assert.Equal(60.5, iso.ThermalConductivity.Value, 12);
			iso.YoungsModulus.Value = 5;
			// A second Initialize, now with a factor, does not overwrite the 5 set by hand.
			iso.Initialize(ToMillimetreTonne());
			Assert.Equal(5.0, iso.YoungsModulus.Value);

			NeoHookean neo = new NeoHookean("N1");
			neo.Initialize(null);
			neo.C10.Value = 3;
			neo.Density.Value = 3;
			neo.Initialize(null);
			Assert.Equal(3.0, neo.C10.Value);
			// On NeoHookean, Initialize keeps the C10 of 3 set by hand but puts Density back to
			// 1.0.
			Assert.Equal(1.0, neo.Density.Value);
		}

		[Fact]
		public void PlasticHardeningMustStayBelowTheLinearModulus()
		{
			ISO iso = new ISO("S1");
			iso.YoungsModulus = new Variable(200.0);
			// The check is strict: a hardening modulus of 200 against a Young's modulus of 200
			// throws, and 199 passes.
			Exception ex = Assert.Throws<Exception>(() => PlasticBilinear.CheckLinearMaterial(iso, "P1", 200));
			Assert.Equal("The hardening modulus of P1 must be less than the Young's modulus of S1.", ex.Message);
			PlasticBilinear.CheckLinearMaterial(iso, "P1", 199);

			PlasticBilinear plastic = new PlasticBilinear("P1");
			plastic.PlasticHardeningModulus = new Variable(300.0);
			plastic.Material = new NeoHookean("N1");
			// With a NeoHookean as its material, the check throws nothing even for 300. With the
			// ISO of modulus 200, it throws.
			plastic.CheckLinearMaterial();
			plastic.Material = iso;
			Assert.Throws<Exception>(() => plastic.CheckLinearMaterial());
		}

		[Fact]
		public void ParametersKeepTheirNumberWhenTheirDesignVariableIsDestroyed()
		{
			Document3D doc = new Document3D();
			DesignVariable e1 = new DesignVariable("E1");
			e1.Variable = new Variable(210000.0);
			doc.Add(e1);
			ISO iso = new ISO("S1");
			NeoHookean neo = new NeoHookean("N1");
			Ortho ortho = new Ortho("O1");
			doc.Add(iso);
			doc.Add(neo);
			doc.Add(ortho);
			iso.YoungsModulus = new Variable("E1");
			iso.Density = new Variable("E1*2");
			neo.C10 = new Variable("E1/1000");
			ortho.YoungsModulus1 = new Variable("E1+1");
			// These references are taken before the destroy so that the test can show that the
			// destroy put new Variable objects in their place.
			Variable[] linked = { iso.YoungsModulus, iso.Density, neo.C10, ortho.YoungsModulus1 };
			Assert.Equal(210000.0, linked[0].Value);

			List<NotifyReason> heard = new List<NotifyReason>();
			iso.OnUpdate += (s, a) => heard.Add(a.Reason);
			e1.Variable.Value = 220000;
			// Two of iso's variables, YoungsModulus and Density, refer to E1, and one change of E1
			// is expected to give two UpdateSubObject notices.
			Assert.Equal(new List<NotifyReason> { NotifyReason.UpdateSubObject, NotifyReason.UpdateSubObject }, heard);

			e1.DestroyObject();
			Variable[] kept = { iso.YoungsModulus, iso.Density, neo.C10, ortho.YoungsModulus1 };
			// Computed from E1 = 220000: E1 gives 220000, E1*2 gives 440000, E1/1000 gives 220 and
			// E1+1 gives 220001.
			double[] expected = { 220000, 440000, 220, 220001 };
			for (int i = 0; i < kept.Length; i++)
			{
				Assert.NotSame(linked[i], kept[i]);
				Assert.True(kept[i].IsSimpleValue);
				Assert.Equal(expected[i], kept[i].Value);
			}
		}

		[Fact]
		public void VariablesOfAMaterialLinkUpWhenItJoinsTheDocument()
		{
			Document3D doc = new Document3D();
			DesignVariable e2 = new DesignVariable("E2");
			e2.Variable = new Variable(150000.0);
			doc.Add(e2);
			ISO iso = new ISO("S1");
			iso.YoungsModulus = new Variable("E2");
			// The link is made when iso is added, even though its variable was set before.
			doc.Add(iso);
			List<NotifyReason> heard = new List<NotifyReason>();
			iso.OnUpdate += (s, a) => heard.Add(a.Reason);
			e2.Variable.Value = 160000;
			// A single variable refers to E2 here, so one notice is expected.
			Assert.Equal(new[] { NotifyReason.UpdateSubObject }, heard.ToArray());
			e2.DestroyObject();
			Assert.True(iso.YoungsModulus.IsSimpleValue);
			Assert.Equal(160000.0, iso.YoungsModulus.Value);
		}

		[Fact]
		public void MaterialTemplatesCarryOnlyTheirTemplateValues()
		{
			ISO a = new ISO("A");
			a.Initialize(null);
			a.YoungsModulus.Value = 1000;
			ISO b = new ISO("B");
			b.Initialize(null);
			b.YoungsModulus.Value = 5;
			b.ThermalConductivity.Value = 7;
			// Only part of the material goes into the template: b takes a's Young's modulus of
			// 1000 but keeps its own thermal conductivity of 7.
			VariableTests.Read(b, VariableTests.Write(a));
			Assert.Equal(1000.0, b.YoungsModulus.Value);
			Assert.Equal(7.0, b.ThermalConductivity.Value);

			Ogden og = new Ogden("O1");
			og.Initialize(ToMillimetreTonne());
			Ogden og2 = new Ogden("O2");
			og2.Initialize(null);
			VariableTests.Read(og2, VariableTests.Write(og));
			// The term values are written as held, so og2 receives the converted 0.0012 of og,
			// which was initialized with the factor.
			Assert.Equal(0.0012, og2[1].Mu.Value, 12);
			// A template of four terms gives four, one of two gives two.
			og.ArrayContent = new[] { og[0], og[1], og[2], new Ogden.Contents() };
			// The new fourth term has been set, and the read must carry it over.
			og[3].Mu.Value = 4;
			VariableTests.Read(og2, VariableTests.Write(og));
			Assert.Equal(4.0, og2[3].Mu.Value);
			og.ArrayContent = new[] { og[0], og[1] };
			VariableTests.Read(og2, VariableTests.Write(og));
			// Reading a shorter template shrinks og2 to two terms rather than keeping its longer
			// list.
			Assert.Equal(2, og2.CountOfContents);

			// A plastic with no material and a foam with no spline write their templates, and
			// reading the foam's keeps its spline.
			PlasticBilinear plastic = new PlasticBilinear("P1");
			plastic.Initialize(null);
			// With no material set, the plastic's template writes an empty FullName element.
			Assert.Contains("<FullName />", VariableTests.Write(plastic));
			Foam foam = new Foam("F1");
			foam.Initialize(null);
			Foam foam2 = new Foam("F2");
			foam2.Initialize(null);
			new Document3D().Add(foam2);
			VariableTests.Read(foam2, VariableTests.Write(foam));
			// The foam read from a template with no spline leaves foam2's Spline null.
			Assert.Null(foam2.Spline);
		}

		[Fact]
		public void OgdenTermsStayWithinBoundsAndSurviveARebuild()
		{
			Ogden og = new Ogden("O1");
			og.Initialize(null);
			Ogden.Contents[] terms = og.ArrayContent;
			// Assigning the same array again must keep each term owned by og and must not mark its
			// Mu as deleted.
			og.ArrayContent = terms;
			Assert.Same(og, terms[0].Owner);
			Assert.NotEqual(ObjectStateType.DELETE, terms[0].Mu.ObjectState);
			List<Ogden.Contents> more = new List<Ogden.Contents>(terms);
			while (more.Count < 7)
				more.Add(new Ogden.Contents());
			// Six terms are accepted and seven throw InvalidOperationException, so more is filled
			// to seven so that both sizes can be tried.
			og.ArrayContent = more.GetRange(0, 6).ToArray();
			Assert.Equal(6, og.CountOfContents);
			Assert.Throws<InvalidOperationException>(() => og.ArrayContent = more.ToArray());
		}
	}
}
