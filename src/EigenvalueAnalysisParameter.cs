/*
 * Holds the settings of an eigenvalue analysis for an owning LinkContainer. Each setting lives in
 * a private auto-property behind a public XML-serialized wrapper. The wrapper's setter calls
 * SetModified on the owner, if one has been given through OwnerLinkContainer. Static Global
 * values, set by Initialize, seed the parameterless constructor, so Initialize must run before
 * instances that should take those defaults; until then they hold 0 and false. Replace copies
 * another instance, and OnDeserializationAttribute patches values that older files leave null or
 * zero.
 */
using System;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
    [Serializable()]
    public class EigenvalueAnalysisParameter
    {
        /// <summary>
        /// Notified by SetModified. It is NonSerialized and set only through OwnerLinkContainer, so
        /// a new or deserialized instance reports nothing until an owner is attached.
        /// </summary>
        [NonSerialized()]
        private LinkContainer  m_Owner = null;

        public enum ModeType : int
        {
            Normal = 0,
            StaticCorrection = 1,
        }

        public EigenvalueAnalysisParameter()
        {
            Mode = ModeType.Normal;
            // The bound, shift and penalty settings come from the static globals; the solver
            // settings below are fixed defaults, such as 11 domains, 128 parent domains and 16
            // clusters.
            MaximumNumberOfMode = MaximumNumberOfModeGlobal;
            UseBound = UseBoundGlobal;
            LowerBound = LowerBoundGlobal;
            UpperBound = UpperBoundGlobal;
            ShiftValue = ShiftValueGlobal;
            UseAutoShift = UseAutoShiftGlobal;
            PenaltyValue = PenaltyValueGlobal;
            UseAutoPenalty = UseAutoPenaltyGlobal;

            UseFullMethod = true;
            UseNumberOfDomain = false;
            NumberOfDomain = 11;
            NumberOfParentDomain = 128;
            NumberOfCluster = 16;
            Order = 4;
            MinimumMassRatio = 0.4;
            // Parameters starts as ten zeros. Replace always rebuilds it at ten entries, and
            // OnDeserializationAttribute does so when it is null.
            Parameters = new double[10];
            for (int i = 0; i < 10; ++i)
            {
                Parameters[i] = 0;
            }

            UseLocalRefinement = false;
            LevelOfRefinedDomain = 12;
            Ratio = 10;
            ReferenceStress = 10;
        }

        public EigenvalueAnalysisParameter(UInt32 nMaximumNumberOfMode, bool bUseBound, double dLowerBound, double dUpperBound,
           double dShiftValue, double dPenaltyValue)
        {
            // Takes the mode count, bounds, shift and penalty explicitly and ignores the globals.
            // Auto shift and auto penalty are turned on regardless of UseAutoShiftGlobal and
            // UseAutoPenaltyGlobal.
            Mode = ModeType.Normal;
            MaximumNumberOfMode = nMaximumNumberOfMode;
            UseBound = bUseBound;
            LowerBound = dLowerBound;
            UpperBound = dUpperBound;
            ShiftValue = dShiftValue;
            UseAutoShift = true;
            PenaltyValue = dPenaltyValue;
            UseAutoPenalty = true;

            UseFullMethod = true;
            UseNumberOfDomain = false;
            NumberOfDomain = 11;
            NumberOfParentDomain = 128;
            NumberOfCluster = 16;
            Order = 4;
            MinimumMassRatio = 0.4;
            Parameters = new double[10];
            for (int i = 0; i < 10; ++i)
            {
                Parameters[i] = 0;
            }

            UseLocalRefinement = false;
            LevelOfRefinedDomain = 12;
            Ratio = 10;
            ReferenceStress = 10;
        }


        /// <summary>
        /// 条件ファイル読込で複数モードを可能にするため、グローバルデータの初期化だけ入れます.
        /// </summary>
        public static void Initialize(UInt32 nMaximumNumberOfMode, bool bUseBound, double dLowerBound, double dUpperBound,
           double dShiftValue, bool bAutoShift, double dPenaltyValue,bool bAutoPenalty )
        {
            // Only the static defaults change; existing instances keep their values. They are
            // picked up by instances built afterwards with the parameterless constructor, or by
            // OnDeserializationAttribute when the mode count is zero.
            MaximumNumberOfModeGlobal = nMaximumNumberOfMode;
            UseBoundGlobal = bUseBound;
            LowerBoundGlobal = dLowerBound;
            UpperBoundGlobal = dUpperBound;
            ShiftValueGlobal = dShiftValue;
            UseAutoShiftGlobal = bAutoShift;
            PenaltyValueGlobal = dPenaltyValue;
            UseAutoPenaltyGlobal = bAutoPenalty;
        }



        public void Replace(EigenvalueAnalysisParameter parameter)
        {
            // Copies every setting except the owner through the private properties, so no
            // SetModified is raised. The parameter array is replaced by a new ten-entry array. It
            // takes the source's first ten entries, which requires the source to hold at least
            // ten, or zeros when the source array is null.
            Mode = parameter.Mode;
            MaximumNumberOfMode = parameter.MaximumNumberOfMode;
            UseBound = parameter.UseBound;
            LowerBound = parameter.LowerBound;
            UpperBound = parameter.UpperBound;
            ShiftValue = parameter.ShiftValue;
            UseAutoShift = parameter.UseAutoShift;
            PenaltyValue = parameter.PenaltyValue;
            UseAutoPenalty = parameter.UseAutoPenalty;

            UseFullMethod = parameter.UseFullMethod;
            UseNumberOfDomain = parameter.UseNumberOfDomain;
            NumberOfDomain = parameter.NumberOfDomain;
            NumberOfParentDomain = parameter.NumberOfParentDomain;
            NumberOfCluster = parameter.NumberOfCluster;
            Order = parameter.Order;
            MinimumMassRatio = parameter.MinimumMassRatio;

            Parameters = new double[10];
            if (parameter.Parameters != null)
            {
                for (int i = 0; i < 10; ++i)
                {
                    Parameters[i] = parameter.Parameters[i];
                }
            }
            else
            {
                for (int i = 0; i < 10; ++i)
                {
                    Parameters[i] = 0;
                }
            }

            UseLocalRefinement = parameter.UseLocalRefinement;
            LevelOfRefinedDomain = parameter.LevelOfRefinedDomain;
            Ratio = parameter.Ratio;
            ReferenceStress = parameter.ReferenceStress;
        }


        public LinkContainer OwnerLinkContainer
        {
            set
            {
                // Write-only; setting it to null stops modification reports.
                m_Owner = value;
            }
        }

        /// <summary>
        /// Pattern for the members below: the private auto-property holds the value and is used by
        /// the constructors, Replace and OnDeserializationAttribute without notifying the owner.
        /// The public wrapper is what XmlSerializer reads and writes, and it calls SetModified on
        /// every assignment, changed or not.
        /// </summary>
        private ModeType  Mode { get; set; }
        [XmlElement("Mode")]
        public ModeType TypeOfMode
        {
            set
            {
                SetModified();
                Mode = value;
            }
            get
            {
                return Mode;
            }
        }

        /// <summary>
        /// OnDeserializationAttribute treats zero as unset and substitutes
        /// MaximumNumberOfModeGlobal.
        /// </summary>
        private UInt32 MaximumNumberOfMode { get; set; }
        [XmlElement("MaximumNumberOfMode")]
        public UInt32 MaxNumberOfMode
        {
            set
            {
                SetModified();
                MaximumNumberOfMode = value;
            }
            get
            {
                return MaximumNumberOfMode;
            }
        }

        private bool UseBound { get; set; }
        [XmlElement("UseBound")]
        public bool IsUseBound
        {
            set
            {
                SetModified();
                UseBound = value;
            }
            get
            {
                return UseBound;
            }
        }

        private double LowerBound { get; set; }
        [XmlElement("LowerBound")]
        public double LowerBoundValue
        {
            set
            {
                SetModified();
                LowerBound = value;
            }
            get
            {
                return LowerBound;
            }
        }

        private double UpperBound { get; set; }
        [XmlElement("UpperBound")]
        public double UpperBoundValue
        {
            set
            {
                SetModified();
                UpperBound = value;
            }
            get
            {
                return UpperBound;
            }
        }

        private bool UseAutoShift { get; set;}
        [XmlElement("UseAutoShift")]
        public bool IsUseAutoShift
        {
            set
            {
                SetModified();
                UseAutoShift = value;
            }
            get
            {
                return UseAutoShift;
            }
        }

        /// <summary>
        /// A stored 0.0 is treated as unset on load and becomes 1.0E+6.
        /// </summary>
        private double ShiftValue { get; set; }
        [XmlElement("ShiftValue")]
        public double ShiftVal
        {
            set
            {
                SetModified();
                ShiftValue = value;
            }
            get
            {
                return ShiftValue;
            }
        }

        private bool UseAutoPenalty { get; set; }
        [XmlElement("UseAutoPenalty")]
        public bool IsUseAutoPenalty
        {
            set
            {
                SetModified();
                UseAutoPenalty = value;
            }
            get
            {
                return UseAutoPenalty;
            }
        }

        /// <summary>
        /// A stored 0.0 is treated as unset on load and becomes 1.0.
        /// </summary>
        private double PenaltyValue { get; set; }
        [XmlElement("PenaltyValue")]
        public double PenaltyVal
        {
            set
            {
                SetModified();
                PenaltyValue = value;
            }
            get
            {
                return PenaltyValue;
            }
        }

        private bool UseFullMethod { get; set; }
        [XmlElement("UseFullMethod")]
        public bool IsUseFullMethod
        {
            set
            {
                SetModified();
                UseFullMethod = value;
            }
            get
            {
                return UseFullMethod;
            }
        }

        private bool UseNumberOfDomain { get; set; }
        [XmlElement("UseNumberOfDomain")]
        public bool IsUseNumberOfDomain
        {
            set
            {
                SetModified();
                UseNumberOfDomain = value;
            }
            get
            {
                return UseNumberOfDomain;
            }
        }

        /// <summary>
        /// May hold an exponent in older data; OnDeserializationAttribute converts it when the
        /// parent domain and cluster counts are both zero.
        /// </summary>
        private int NumberOfDomain { get; set; }
        [XmlElement("NumberOfDomain")]
        public int NumOfDomain
        {
            set
            {
                SetModified();
                NumberOfDomain = value;
            }
            get
            {
                return NumberOfDomain;
            }
        }


        private int NumberOfParentDomain { get; set;}
        [XmlElement("NumberOfParentDomain")]
        public int NumOfParentDomain
        {
            set
            {
                SetModified();
                NumberOfParentDomain = value;
            }
            get
            {
                return NumberOfParentDomain;
            }
        }

        private int NumberOfCluster { get; set;}
        [XmlElement("NumberOfCluster")]
        public int NumOfCluster
        {
            set
            {
                SetModified();
                NumberOfCluster = value;
            }
            get
            {
                return NumberOfCluster;
            }
        }

        private int Order { get; set; }
        [XmlElement("Order")]
        public int OrderValue
        {
            set
            {
                SetModified();
                Order = value;
            }
            get
            {
                return Order;
            }
        }

        private double MinimumMassRatio { get; set; }
        [XmlElement("MinimumMassRatio")]
        public double MinMassRatio
        {
            set
            {
                SetModified();
                MinimumMassRatio = value;
            }
            get
            {
                return MinimumMassRatio;
            }
        }

        /// <summary>
        /// The getter returns the stored array itself, so element changes made through it bypass
        /// SetModified; the setter keeps the caller's array without copying it.
        /// </summary>
        private double[] Parameters { get; set;}
        [XmlArray("Parameters")]
        [XmlArrayItem("Value")]
        public double[] ParameterArray
        {
            set
            {
                SetModified();
                Parameters = value;
            }
            get
            {
                return Parameters;
            }
        }

        private bool UseLocalRefinement { get; set; }
        [XmlElement("UseLocalRefinement")]
        public bool IsUseLocalRefinement
        {
            set
            {
                SetModified();
                UseLocalRefinement = value;
            }
            get
            {
                return UseLocalRefinement;
            }
        }

        private int LevelOfRefinedDomain { get; set; }
        [XmlElement("LevelOfRefinedDomain")]
        public int RefinedDomainLevel
        {
            set
            {
                SetModified();
                LevelOfRefinedDomain = value;
            }
            get
            {
                return LevelOfRefinedDomain;
            }
        }

        private double Ratio { get; set; }
        [XmlElement("Ratio")]
        public double RatioVal
        {
            set
            {
                SetModified();
                Ratio = value;
            }
            get
            {
                return Ratio;
            }
        }

         private double ReferenceStress { get; set; }
        [XmlElement("ReferenceStress")]
        public double ReferenceStressVal
        {
            set
            {
                SetModified();
                ReferenceStress = value;
            }
            get
            {
                return ReferenceStress;
            }
        }


         /// <summary>
         /// Process-wide defaults shared by all instances, writable only through Initialize.
         /// </summary>
         public static UInt32 MaximumNumberOfModeGlobal { get; private set; }
         public static bool UseBoundGlobal { get; private set; }
         public static double LowerBoundGlobal { get; private set; }
         public static double UpperBoundGlobal { get; private set; }
         public static double ShiftValueGlobal { get; private set; }
         public static bool UseAutoShiftGlobal { get; private set; }
         public static double PenaltyValueGlobal { get; private set; }
         public static bool UseAutoPenaltyGlobal { get; private set; }


         /// <summary>
         /// 固有値解析パラメータを読込む.
         /// これがないと、古いM0ファイルを読み込んだときにヌルになるので、アプリ再起動をしないと動かない.
         /// </summary>
         public void OnDeserializationAttribute()
         {
             if (Parameters == null)
             {
                 // A null array is replaced by ten zeros.
                 Parameters = new double[10];
                 for (int cnt = 0; cnt < 10; cnt++)
                 {
                     Parameters[cnt] = 0;
                 }
             }

             // Both counts being zero is taken as the older layout, where NumberOfDomain holds an
             // exponent that is turned into a count. For example, 4 becomes 2^4 = 16, and the
             // parent domain and cluster counts then take their defaults of 128 and 16.
             if (NumberOfParentDomain == 0 && NumberOfCluster == 0)
             {
                 NumberOfDomain = (int)Math.Pow(2.0, NumberOfDomain);
                 NumberOfParentDomain = 128;
                 NumberOfCluster = 16;
             }
             // Zero shift and zero penalty are read as unset, so an intentional 0.0 does not
             // survive this step.
             if (0.0 == ShiftValue)
             {
                 ShiftValue = 1.0E+6;
             }
             if (0.0 == PenaltyValue)
             {
                 PenaltyValue = 1.0;
             }

             // Falls back to the current global default, which depends on Initialize having run.
             if (MaximumNumberOfMode == 0)
             {
                 this.MaximumNumberOfMode = MaximumNumberOfModeGlobal;
             }

         }


        

        private void SetModified()
        {
            // Forwards to the owner only when one is attached; otherwise changes go unreported.
            if (m_Owner != null)
            {
                m_Owner.SetModified();
            }
        }
    }
}
