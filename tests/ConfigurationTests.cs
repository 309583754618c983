using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Xunit;

#pragma warning disable 612, 618

namespace IXRANEX.Managed.Tests
{
	public class ConfigurationTests
	{
		/// <summary>
		/// Extra settings a toolkit would add.
		/// </summary>
		[Serializable]
		public class MyExtra : SimulationConfigurationExtraBase
		{
			/// <summary>
			/// Each extra gets a different Mode, so the XML comparisons notice entries that are
			/// lost or swapped.
			/// </summary>
			public string Mode { get; set; }
		}

		/// <summary>
		/// A target a scenario can switch on.
		/// </summary>
		private class Body : ObjectBase, IEnableForSimulationScenario
		{
			/// <summary>
			/// Fixed answers let the scenario test check the type read back through a Reference.
			/// </summary>
			public string TargetType
			{
				get { return "Body"; }
			}

			public bool Use
			{
				get { return true; }
			}
		}

		/// <summary>
		/// The serialized text serves as a whole-object fingerprint: two configurations count as
		/// equal when these strings match.
		/// </summary>
		private static string WriteXml(SimulationConfiguration config)
		{
			StringWriter sw = new StringWriter();
			new XmlSerializer(typeof(SimulationConfiguration)).Serialize(sw, config);
			return sw.ToString();
		}

		[Fact]
		public void InitializedConfigurationClonesReplacesAndReadsBack()
		{
			SimulationConfiguration c = new SimulationConfiguration();
			c.InitializeConfig("S1");
			Assert.Equal(0.01, c.DynamicAnalysisParameter.MaximumStepSize);
			Assert.Equal(1.0, c.StaticAnalysisParameter.MaximumStepSize);
			Assert.Equal(AnalysisParameterStatic.JacobianEvaluationType.Auto, c.StaticAnalysisParameter.TypeOfJacobianEval);
			Assert.Equal(0.0005, c.SimulationParameter.RelativeErrorValue);
			Assert.Equal(SimulationConfiguration.LinearSolver.AUTO, c.LinearSolverType);
			// Seven flags, and only the second is expected to be set.
			Assert.Equal(new[] { false, true, false, false, false, false, false }, c.CheckedLevel);
			Assert.Equal(SimulationConfiguration.Simulation.Dynamic, c.SimulationType);
			c.DynamicSimulationStep = 250;
			c.ExtraConfigs.Add("a", new MyExtra { Mode = "x" });
			c.ExtraConfigs.Add("b", new MyExtra { Mode = "y" });

			DesignVariable dv = new DesignVariable("DV1");
			c.NodalOutputs.Add(new Link<ObjectBase, LinkContainer.None, LinkContainer.Update, LinkContainer.None>(c, dv));
			SimulationConfiguration clone = c.Clone("S2");
			// The clone must match the original in every serialized value except its Name.
			Assert.Equal(WriteXml(c).Replace("<Name>S1<", "<Name>S2<"), WriteXml(clone));
			// The clone has the same nodal outputs in a list of its own.
			Assert.Equal(c.NodalOutputEntities, clone.NodalOutputEntities);
			// Clearing the clone's list must leave the original's single entry in place, which
			// proves the lists are separate.
			clone.NodalOutputs.Clear();
			Assert.Same(dv, Assert.Single(c.NodalOutputEntities));

			clone.MeshFreeAnalysisLevelGroup = new MeshFreeAnalysisLevelGroup();
			Assert.NotNull(clone.MeshFreeAnalysisLevelGroup);

			SimulationConfiguration target = new SimulationConfiguration();
			target.InitializeConfig("T");
			// This change is made after target was initialized, so the assert below shows Replace
			// copies current values.
			c.StaticAnalysisParameter.MaximumInterGlobalLoop = 7;
			c.Replace(target);
			Assert.Equal(7, target.StaticAnalysisParameter.MaximumInterGlobalLoop);
			Assert.Equal(250u, target.DynamicSimulationStep);
			// Replace keeps the target's own name rather than copying "S1".
			Assert.Equal("T", target.Name);

			// Both extras must come back from the indented text XmlSerializer writes.
			SimulationConfiguration read = c.DeserializeConfiguration(WriteXml(c));
			Assert.Equal(2, read.ExtraConfigs.Count);
			Assert.Equal(WriteXml(c), WriteXml(read));
		}

		[Fact]
		public void BinaryLoadRepairsTypeAndStepsAndRewiresLinks()
		{
			SimulationConfiguration c = new SimulationConfiguration();
			c.InitializeConfig("S1");
			// MeshFreeLinearStatic and a zero motion step are both expected to be repaired on
			// load.
			c.SimulationType = SimulationConfiguration.Simulation.MeshFreeLinearStatic;
			c.MotionStepForPositionAnalysis = 0;
			c.SetEnable(new DesignVariable("DV1"), false);
			MemoryStream ms = new MemoryStream();
			new BinaryFormatter().Serialize(ms, c);
			ms.Position = 0;
			SimulationConfiguration read = (SimulationConfiguration)new BinaryFormatter().Deserialize(ms);
			// The loaded type becomes Static with non-linear analysis without rigid mode, and the
			// zero step becomes 10.
			Assert.Equal(SimulationConfiguration.Simulation.Static, read.SimulationType);
			Assert.False(read.StaticAnalysisParameter.UseLinearAnalysis);
			Assert.True(read.StaticAnalysisParameter.UseNonLinearAnalysisWithoutRigidMode);
			Assert.Equal(10u, read.MotionStepForPositionAnalysis);
			ObjectBase dv = Assert.Single(read.DisableEntities);
			Assert.False(read.IsEnabled(dv));
			// Destroying the disabled entity empties DisableEntities, so that link still works
			// after deserialization.
			dv.DestroyObject();
			Assert.Empty(read.DisableEntities);

			// The eigenvalue block is wired to the loaded configuration again.
			Document3D doc = new Document3D();
			doc.SimulationConfiguration = read;
			doc.Modified = false;
			// Only an eigenvalue change is expected to reach the document, so it is used to prove
			// the rewiring.
			read.EigenvalueAnalysisParameter.EigenParameter.ShiftVal = 5;
			Assert.True(doc.Modified);
		}

		[Fact]
		public void OnlyTheEigenvalueBlockMarksTheConfigurationModified()
		{
			Document3D doc = new Document3D();
			SimulationConfiguration c = new SimulationConfiguration();
			c.InitializeConfig("S1");
			doc.SimulationConfiguration = c;
			doc.Modified = false;
			// Changes to the dynamic, static and simulation blocks must not set Modified.
			c.DynamicAnalysisParameter.MaximumStepSize = 5;
			c.StaticAnalysisParameter.UseLinearAnalysis = false;
			c.SimulationParameter.TimeOfDynamicSimulation = 3;
			Assert.False(doc.Modified);
			c.EigenvalueAnalysisParameter.EigenParameter.ShiftVal = 5;
			Assert.True(doc.Modified);
		}

		[Fact]
		public void EigenvalueGlobalsFeedNewBlocksAndOldBlocksAreUpgraded()
		{
			// The later asserts show 20, 1000, 1e6 and 1.0 reappearing as MaxNumberOfMode,
			// UpperBoundValue, ShiftVal and PenaltyVal.
			EigenvalueAnalysisParameter.Initialize(20, true, 0, 1000, 1e6, true, 1.0, true);
			EigenvalueAnalysisParameter p = new EigenvalueAnalysisParameter();
			Assert.Equal(20u, p.MaxNumberOfMode);
			Assert.Equal(1000, p.UpperBoundValue);

			// These zeros and the 4 stand for an older block; the upgrade is expected to turn them
			// into 16, 128, 16, 1e6, 1.0 and 20.
			p.NumOfDomain = 4;
			p.NumOfParentDomain = 0;
			p.NumOfCluster = 0;
			p.ShiftVal = 0;
			p.PenaltyVal = 0;
			p.MaxNumberOfMode = 0;
			p.OnDeserializationAttribute();
			Assert.Equal(16, p.NumOfDomain);
			Assert.Equal(128, p.NumOfParentDomain);
			Assert.Equal(16, p.NumOfCluster);
			Assert.Equal(1e6, p.ShiftVal);
			Assert.Equal(1.0, p.PenaltyVal);
			Assert.Equal(20u, p.MaxNumberOfMode);
		}

		/// <summary>
		/// The collection written twice into one element, so each of its names comes twice.
		/// </summary>
		private static XmlReader WriteExtrasTwice(SimulationConfigurationExtraCollection extras)
		{
			StringBuilder sb = new StringBuilder();
			using (XmlWriter w = XmlWriter.Create(sb))
			{
				w.WriteStartElement("ExtraConfigs");
				extras.WriteXml(w);
				extras.WriteXml(w);
				w.WriteEndElement();
			}
			XmlReader reader = XmlReader.Create(new StringReader(sb.ToString()));
			// Leaves the reader on the ExtraConfigs start element, where ReadXml expects to begin.
			reader.MoveToContent();
			return reader;
		}

		[Fact]
		public void ExtraConfigsRejectADuplicateName()
		{
			SimulationConfigurationExtraCollection extras = new SimulationConfigurationExtraCollection();
			extras.Add("k", new MyExtra());
			// The second "k" in the input must make ReadXml throw ArgumentException.
			Assert.Throws<ArgumentException>(() => new SimulationConfigurationExtraCollection().ReadXml(WriteExtrasTwice(extras)));
		}

		[Fact]
		public void ScenarioReadsTheTargetTypeThroughAReferenceAndRepeatsUpdates()
		{
			SimulationScenario s = new SimulationScenario("SC1");
			// A scenario with no target reports an empty string.
			Assert.Equal("", s.GetTargetType());
			s.EnableTarget = new Reference(new Body());
			Assert.Equal("Body", s.GetTargetType());
			// The older element names the target on the current link.
			Body body = new Body();
			SimulationScenario old = new SimulationScenario("SC2");
			// Assigning the older Linker member must set EnableTarget.
			old._EnableTarget = new Linker<IEnableForSimulationScenario>(body);
			Assert.Same(body, old.EnableTarget);

			DesignVariable fn = new DesignVariable("F1");
			s.Function = fn;
			int nChanged = 0;
			// Counts only DataChanged notifications that the scenario raises as itself.
			s.OnUpdate += (o, a) => { if (a.Reason == NotifyReason.DataChanged && o == s) nChanged++; };
			fn.raise_OnUpdate(fn, new LinkEventArgs(NotifyReason.Changed));
			// One Changed update on the Function is expected to come back as exactly one
			// DataChanged from the scenario.
			Assert.Equal(1, nChanged);
		}
	}
}
