using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Xunit;
using IXRANEX.Managed.Symmetric;

namespace IXRANEX.Managed.Tests
{
	public class SymmetricTests
	{
		private static readonly string ShippedDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Symmetric");

		/// <summary>
		/// A document using the YZ plane with the left point P1:L at (1,2,3) and its manager.
		/// </summary>
		private static SymmetricManager MakePair(out Document3D doc, out DesignPoint left)
		{
			Assert.True(SymmetricManager.SetSymmetricDictionary(ShippedDir));
			doc = new Document3D();
			doc.UseSymmetric = true;
			doc.SymmetricPlane = Plane.YZ;
			doc.SimulationConfiguration = new SimulationConfiguration();
			left = new DesignPoint("P1:L");
			left.Point = new PointExpression(1, 2, 3);
			doc.Add(left);
			SymmetricManager manager = new SymmetricManager(left, doc);
			doc.Add(manager);
			return manager;
		}

		[Fact]
		public void ManagerMakesAndKeepsTheMirrorTwin()
		{
			Document3D doc;
			DesignPoint left;
			SymmetricManager m = MakePair(out doc, out left);
			DesignPoint right = (DesignPoint)m.Right;
			Assert.Equal("P1", m.Name);
			Assert.Equal(SymmetricType.LEFT, m.SymType);
			Assert.Same(left, m.Original);
			Assert.Same(right, doc.Find(".P1:R"));
			Assert.Equal(new Vector(-1, 2, 3), right.Position);

			left.IsInterface = true;
			left.Enabled = false;
			left.Point = new PointExpression(4, 5, 6);
			m.UpdateSymmetric();
			Assert.Equal(new Vector(-4, 5, 6), right.Position);
			Assert.True(right.IsInterface);
			Assert.False(right.Enabled);

			m.NonSymmetric = true;
			left.Point = new PointExpression(7, 8, 9);
			m.UpdateSymmetric();
			Assert.Equal(new Vector(-4, 5, 6), right.Position);

			XmlDocument nav = new XmlDocument();
			nav.LoadXml(((INavigatorItem)m).GetModelNavigatorInformation());
			XmlNodeList members = nav.DocumentElement.SelectNodes("EntityInfo");
			Assert.Equal(2, members.Count);
			Assert.Equal(".P1:L", ((XmlElement)members[0]).GetAttribute("full_name"));
			Assert.Equal(".P1:R", ((XmlElement)members[1]).GetAttribute("full_name"));
		}

		[Fact]
		public void ManagerReadsBackWhatItWrites()
		{
			Document3D doc;
			DesignPoint left;
			SymmetricManager m = MakePair(out doc, out left);
			XmlSerializer sl = new XmlSerializer(typeof(SymmetricManager));
			StringBuilder sb = new StringBuilder();
			using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { Indent = false }))
				sl.Serialize(w, m);
			SymmetricManager back = (SymmetricManager)sl.Deserialize(new StringReader(sb.ToString()));
			Assert.Equal("P1", back.Name);
			Assert.Equal(SymmetricType.LEFT, back.SymType);
			Assert.Same(left, back.Left);
			Assert.Same(m.Right, back.Right);
		}

		[Fact]
		public void DestroyingOneMemberDestroysThePair()
		{
			Document3D doc;
			DesignPoint left;
			SymmetricManager m = MakePair(out doc, out left);
			ObjectBase right = m.Right;
			left.DestroyObject();
			Assert.Equal(ObjectStateType.DELETE, m.ObjectState);
			Assert.Equal(ObjectStateType.DELETE, right.ObjectState);
			Assert.Empty(doc.Children);
		}
	}
}
