/*
 * Checks how a design variable behaves once it belongs to a Document3D: its enabled state is kept
 * in the document's simulation configuration, its navigator XML carries its name and hexadecimal
 * key, and renames, comment edits and destruction raise OnUpdate events and update the document's
 * name lookup. Record attaches a listener that collects the LinkEventArgs raised from then on, so
 * each fact subscribes after setup and counts only the events of the step under test.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace IXRANEX.Managed.Tests
{
	public class DocumentTests
	{
		/// <summary>
		/// Returns the live list, so events raised after this call appear in it; anything raised
		/// before it is not captured.
		/// </summary>
		private static List<LinkEventArgs> Record(ObjectBase ob)
		{
			List<LinkEventArgs> lst = new List<LinkEventArgs>();
			ob.OnUpdate += (s, a) => lst.Add(a);
			return lst;
		}

		[Fact]
		public void EnabledIsKeptByTheDocumentsConfiguration()
		{
			DesignVariable outside = new DesignVariable("DV0");
			// With no document and configuration behind it, the setter has no effect: Enabled
			// still reads true.
			outside.Enabled = false;
			Assert.True(outside.Enabled);

			Document3D doc = new Document3D();
			doc.SimulationConfiguration = new SimulationConfiguration();
			DesignVariable dv = new DesignVariable("DV1");
			doc.Add(dv);
			List<LinkEventArgs> events = Record(dv);
			dv.Enabled = false;
			// The repeated assignment must add nothing: one ENABLE event, and dv listed once in
			// DisableEntities.
			dv.Enabled = false;
			Assert.False(doc.SimulationConfiguration.IsEnabled(dv));
			Assert.Equal(new ObjectBase[] { dv }, doc.SimulationConfiguration.DisableEntities);
			Assert.Single(events);
			Assert.Equal(NotifyReason.ENABLE, events[0].Reason);

			// Destroying the variable also removes it from the disabled list and from the
			// document's local names.
			dv.DestroyObject();
			Assert.Empty(doc.SimulationConfiguration.DisableEntities);
			Assert.Null(doc.FindLocal("DV1"));
		}

		[Fact]
		public void NamesNavigatorInformationAndRenames()
		{
			Document3D doc = new Document3D();
			DesignVariable dv = new DesignVariable("DV1");
			doc.Add(dv);
			Assert.Same(doc, dv.Document);
			// The key is written as 0x plus upper-case hexadecimal, so a key of 255 gives 0xFF.
			string strKey = "0x" + dv.Key.ToUInt64().ToString("X");
			Assert.Equal("<EntityInfo name=\"DV1\" full_name=\".DV1\" type=\"IXRANEX.Managed.DesignVariable\" use_name=\"name\" key=\"" + strKey + "\" />",
				((INavigatorItem)dv).GetModelNavigatorInformation());
			Assert.Equal("<EntityInfo name=\"DV1\" type=\"IXRANEX.Managed.DesignVariable\" key=\"" + strKey + "\" />",
				((INavigatorItem)dv).GetModelNavigateorRenameRemoveInfo());

			List<LinkEventArgs> events = Record(dv);
			dv.Name = "DV2";
			Assert.Equal("DV1", Assert.IsType<NameChangedEventArgs>(Assert.Single(events)).OldName);
			Assert.Null(doc.Find(".DV1"));
			Assert.Same(dv, doc.Find(".DV2"));
			Assert.Same(dv, doc.FindLocal("DV2"));

			events.Clear();
			dv.Comment = "note";
			// A comment edit is expected to raise a single event whose reason is ENABLE.
			Assert.Equal(NotifyReason.ENABLE, Assert.Single(events).Reason);

			// A listener that throws makes the rename throw as well, and the name must still read
			// DV2 afterwards.
			dv.OnUpdate += (s, a) => { throw new InvalidOperationException(); };
			Assert.Throws<InvalidOperationException>(() => dv.Name = "DV3");
			Assert.Equal("DV2", dv.Name);
		}
	}
}
