/*
 * Tests that Variable evaluates arithmetic text in the current culture, that design variables,
 * expressions and points raise DimensionChanged when their inputs change, and that design objects
 * round-trip through XML templates. Record, AddDV, Write and Read are shared helpers. Write and
 * Read pass an ITemplateObject through an XML string. The two culture tests switch the thread to
 * de-DE and restore it in finally, so later tests still parse with the original culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using Xunit;

namespace IXRANEX.Managed.Tests
{
	public class VariableTests
	{
		/// <summary>
		/// Returns the live list rather than a copy, so events raised after this call still show up
		/// in it. Subscribe before making the changes under test.
		/// </summary>
		private static List<Tuple<object, NotifyReason>> Record(ObjectBase ob)
		{
			List<Tuple<object, NotifyReason>> heard = new List<Tuple<object, NotifyReason>>();
			ob.OnUpdate += (s, a) => heard.Add(Tuple.Create(s, a.Reason));
			return heard;
		}

		private static DesignVariable AddDV(Document doc, string strName, double d)
		{
			DesignVariable dv = new DesignVariable(strName);
			dv.Variable = new Variable(d);
			doc.Add(dv);
			return dv;
		}

		internal static string Write(ITemplateObject ob)
		{
			StringWriter sw = new StringWriter();
			// Leaving out the declaration makes the output just the element, so the test can
			// compare it as an exact string.
			using (XmlWriter w = XmlWriter.Create(sw, new XmlWriterSettings { OmitXmlDeclaration = true }))
				ob.WriteTemplate(w);
			return sw.ToString();
		}

		internal static void Read(ITemplateObject ob, string strXml)
		{
			using (XmlReader r = XmlReader.Create(new StringReader(strXml)))
				ITemplateObjectImpl.ReadTemplate(ob, r);
		}

		[Fact]
		public void TextIsReadAsArithmeticInTheCurrentCulture()
		{
			Assert.Equal(7.0, new Variable("1 + 2*3").Value);
			// -2^2 gives -4, so power binds tighter than unary minus. 2^3^2 gives 512 (2^9, not
			// 8^2), so power groups to the right.
			Assert.Equal(-4.0, new Variable("-2^2").Value);
			Assert.Equal(512.0, new Variable("2^3^2").Value);
			Assert.Equal(0.5, new Variable("(4-2)/4").Value);
			Assert.Equal(7.83e-9, new Variable("7.83E-09").Value);
			Assert.True(new Variable("-0.01").IsSimpleValue);
			Assert.False(new Variable("2*3").IsSimpleValue);

			Variable var = new Variable("1");
			// A rejected string leaves the earlier text in place, as the next assert checks.
			Assert.Throws<FormatException>(() => var.String = "1+");
			Assert.Equal("1", var.String);

			CultureInfo old = Thread.CurrentThread.CurrentCulture;
			try
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				// Under de-DE, ToString writes "0,136775", so this passes only if the parser uses
				// the current culture's separator. Doubled, it gives 0.27355, checked to 12
				// decimals.
				Variable de = new Variable(0.136775.ToString() + "*2");
				Assert.Equal(0.27355, de.Value, 12);
				Assert.True(new Variable(0.5.ToString()).IsSimpleValue);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = old;
			}
		}

		[Fact]
		public void DesignVariableRaisesOneDimensionChangeAndRejectsNull()
		{
			DesignVariable dv = new DesignVariable("L1");
			List<Tuple<object, NotifyReason>> heard = Record(dv);
			dv.Variable = new Variable(10.0);
			// Assigning an equal value must not raise a second event, so exactly one pair is
			// expected.
			dv.Variable = new Variable(10.0);
			Assert.Equal(new[] { Tuple.Create((object)dv, NotifyReason.DimensionChanged) }, heard);
			// A null assignment throws and keeps the previous value of 10.
			Assert.Throws<NullReferenceException>(() => dv.Variable = null);
			Assert.Equal(10.0, dv.Value);
		}

		[Fact]
		public void ExpressionFollowsItsDesignVariablesUntilMadeSimple()
		{
			Document3D doc = new Document3D();
			DesignVariable l1 = AddDV(doc, "L1", 10);
			DesignVariable l2 = new DesignVariable("L2");
			Variable var = new Variable("L1*2");
			// Before the expression is attached to a document, L1 cannot be resolved and the value
			// is 0. After doc.Add it becomes 10*2 = 20.
			Assert.Equal(0.0, var.Value);
			l2.Variable = var;
			doc.Add(l2);
			Assert.Equal(20.0, l2.Value);

			List<Tuple<object, NotifyReason>> heard = Record(l2);
			l1.Variable.Value = 15;
			Assert.Equal(30.0, l2.Value);
			Assert.Equal(new[] { Tuple.Create((object)l2, NotifyReason.DimensionChanged) }, heard);

			var.DontUpdateByReferenceObject = true;
			l1.Variable.Value = 16;
			// After the flag is cleared, the missed change to 16 is not replayed, so the value
			// stays 30.
			var.DontUpdateByReferenceObject = false;
			Assert.Equal(30.0, var.Value);

			// Setting a plain number makes the variable simple and cuts its link to L1, so later
			// changes to L1 raise nothing.
			var.Value = 30;
			Assert.True(var.IsSimpleValue);
			l1.Variable.Value = 50;
			Assert.Equal(30.0, var.Value);
			Assert.Single(heard);
		}

		[Fact]
		public void DesignPointFollowsItsDesignVariableAcrossARename()
		{
			Document3D doc = new Document3D();
			DesignVariable l1 = AddDV(doc, "L1", 10);
			DesignPoint p = new DesignPoint("P1");
			doc.Add(p);
			PointExpression pe = new PointExpression();
			pe.Set("L1, 0, 0");
			p.Point = pe;
			Assert.Equal(10.0, p.X);

			List<Tuple<object, NotifyReason>> heard = Record(p);
			l1.Variable.Value = 20;
			Assert.Equal(20.0, p.X);
			Assert.Equal(new[] { Tuple.Create((object)p, NotifyReason.DimensionChanged) }, heard);

			// Renaming keeps the link by object, raising no event. A new variable that takes the
			// old name, L1 with 99, does not capture the point.
			l1.Name = "L2";
			Assert.Equal(20.0, p.X);
			Assert.Single(heard);
			AddDV(doc, "L1", 99);
			pe.ChangeExpresstionForDV("", "");
			Assert.Equal(20.0, p.X);

			// A two-part coordinate is rejected, and the expression still refers to l1.
			Assert.Throws<FormatException>(() => pe.Set("1, 2"));
			Assert.True(pe.IsUsed(l1));
			// Destroying the variable keeps the last X but drops the reference.
			l1.DestroyObject();
			Assert.Equal(20.0, p.X);
			Assert.False(pe.IsUsed(l1));
		}

		[Fact]
		public void DesignTemplatesRoundTripAndSkipWhatIsUnchanged()
		{
			Document3D doc = new Document3D();
			DesignVariable a = AddDV(doc, "A", 0);
			a.Variable.String = "2*3";
			string strXml = Write(a);
			Assert.Equal("<Value value=\"6\" string=\"2*3\" />", strXml);
			DesignVariable b = AddDV(doc, "B", 1);
			Read(b, strXml);
			Assert.Equal(6.0, b.Value);
			// The first read changes b, so it is not skipped. Reading the same template again is
			// reported as skippable.
			Assert.False(((ITemplateObject)b).SkipToUpdateSymmetric());
			Read(b, strXml);
			Assert.True(((ITemplateObject)b).SkipToUpdateSymmetric());
			Assert.Null(DesignSubEntity.g_dicUpdatedDesignSubEntity);

			// Templates written where the decimal separator is a comma read back here in full.
			DesignPoint p = new DesignPoint("P");
			p.Point = new PointExpression(1.5, 2, 3);
			// 0.1 + 0.2 is not exactly 0.3, so exact equality shows the template text keeps full
			// double precision.
			DesignVariable c = AddDV(doc, "C", 0.1 + 0.2);
			string strPoint;
			CultureInfo old = Thread.CurrentThread.CurrentCulture;
			try
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				strPoint = Write(p);
				strXml = Write(c);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = old;
			}
			DesignPoint q = new DesignPoint("Q");
			Read(q, strPoint);
			Assert.Equal(new Vector(1.5, 2, 3), q.Position);
			Read(b, strXml);
			Assert.Equal(0.1 + 0.2, b.Value);

			DesignFrame f = new DesignFrame("F");
			f.Transformation = new TransformMatrix(new TMatrix(new double[] { 0, 1, 0, -1, 0, 0, 0, 0, 1, 1, 0, 0 }));
			DesignFrame g = new DesignFrame("G");
			strXml = Write(f);
			Assert.Contains("parameterized=\"False\"", strXml);
			Read(g, strXml);
			// The assertions show that the last three matrix values become the position read back
			// into G.
			Assert.Equal(new Vector(1, 0, 0), g.Position);
			Assert.Equal(f.Orientation, g.Orientation);
		}
	}
}
