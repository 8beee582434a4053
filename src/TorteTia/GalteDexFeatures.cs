/*
 * Holds the feature list reported by the terminal as name/value string pairs and turns it into
 * typed answers. GalteDexFeatures either parses a Features container, creating one GalteDexFeature
 * per Feature child, or is built locally from guides and auto-commit values and later written out
 * through Insert. After parsing, Read derives three guide flags and six function bitmasks from
 * specific feature names, and the Has... methods test those masks by bit position. The locally
 * built instance is published in the shared GalteDexCValue.EFTFeatures, which GalteDexPrintData
 * reads when writing.
 */
#region Using

using System;
using System.Collections.Generic;
using TRMSimulator;

#endregion

namespace TorteTia
{
	public class GalteDexFeature : GalteDexCValue
	{
		string m_FeatureName;
		string m_Value;
		public string FeatureName
		{
			get { return m_FeatureName; }
		}
		public string Value
		{
			get { return m_Value; }
		}
		internal GalteDexFeature(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
		{
			m_valueTag = valueTag;
			Read(valueTag, readMessage);
		}
		public GalteDexFeature(string featureName, string value)
		{
			m_valueTag = GalteDexEnums.Values.Feature;
			m_FeatureName = featureName;
			m_Value = value;
		}

		/// <summary>
		/// Steps into the current Feature element, reads its text under the element's own tag and
		/// then the FeatureType attribute, and steps back up so the caller's child walk can
		/// continue.
		/// </summary>
		internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
		{
			galtedexMessage.ReadContainerDown();
			m_Value = galtedexMessage.ReadString((GalteDexEnums.Values)galtedexMessage.containerValueTag);
			m_FeatureName = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.FeatureType);
			galtedexMessage.ReadContainerUp();
			return true;
		}

		internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
		{
			m_valueTag = valueTag;
			createMessage.InsertContainer(GalteDexEnums.Values.Feature);
			createMessage.SetAttributeString(GalteDexEnums.Values.FeatureType, m_FeatureName);
			createMessage.InsertString((GalteDexEnums.Values)createMessage.containerValueTag, m_Value);
			createMessage.WriteContainerUp();
		}
	}
	public class GalteDexFeatures : GalteDexCValueList
	{

		internal List<GalteDexFeature> childNodes = new List<GalteDexFeature>();

		int m_ProtocolLevel;

		bool m_HasBanking;
		bool m_HasPetrol;
		bool m_HasGastro;

		int m_StatusFunctions;
		int m_AdminFunctions;
		int m_FinancialTransactions;
		int m_NonFinancialTransactions;
		int m_RemoteFunctions;
		int m_DialogFunctions;



		#region Variants
		internal override void ClearChilds()
		{
			childNodes.Clear();
		}
		internal void AddTail(GalteDexFeature p)
		{
			childNodes.Add(p);
		}
		internal override void InsertChilds(GalteDexMessage createMessage)
		{
			foreach (GalteDexFeature p in childNodes)
				p.Insert(createMessage);
		}
		#endregion
		/// <summary>
		/// Searches childNodes in arrival order by exact, case-sensitive name. With duplicates the
		/// first match wins, and an absent name gives null.
		/// </summary>
		public string GetFeature(string featureName)
		{

			foreach (GalteDexFeature p in childNodes)
				if (p.FeatureName == featureName)
					return p.Value;
			return null;

		}
		/// <summary>
		/// A missing feature gives 0, since Convert.ToInt32 turns a null string into 0. Text that
		/// is not a valid Int32, such as "abc" or a number past Int32.MaxValue, throws and is
		/// caught, which also gives 0. A 0 therefore cannot be told apart from an absent feature.
		/// </summary>
		public int GetFeatureInt(string featureName)
		{
			try
			{
				return System.Convert.ToInt32(GetFeature(featureName));
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Appends without replacing. If the name is already present, the earlier entry stays in
		/// front and GetFeature keeps returning the old value.
		/// </summary>
		internal void SetFeature(string featureName, string value)
		{
			GalteDexFeature p = new GalteDexFeature(featureName, value);
			AddTail(p);

		}
		public int ProtocolLevel
		{
			get { return m_ProtocolLevel; }
		}
		public int Guides
		{
			get { return GetFeatureInt("galtedex:Guides"); }
		}
		public int AutoCommit
		{
			get { return GetFeatureInt("galtedex:AutoCommit"); }
		}
		public int PartialApproval
		{
			get { return GetFeatureInt("pay:PartialApproval"); }
		}

		/// <summary>
		/// Turns a 1-based function number into its bit: 1 gives 1, and 3 gives 1 &lt;&lt; 2 = 4.
		/// </summary>
		int ValueToMap(int val)
		{
			int rValue = 1;
			rValue <<= (val - 1);
			return rValue;
		}
		/// <summary>
		/// Tests the enum's bit in the mask read from galtedex:StatusFunctions. For example, value
		/// 3 against a mask of 5 (binary 101) tests 4 and returns true. The other Has... methods
		/// below work the same way on their own masks.
		/// </summary>
		public bool HasStatusFunction(GalteDexEnums.StatusFunctions val)
		{
			if ((m_StatusFunctions & ValueToMap((int)val)) > 0)
				return true;
			return false;
		}

		public bool HasAdminFunction(GalteDexEnums.AdminFunctions val)
		{
			if ((m_AdminFunctions & ValueToMap((int)val)) > 0)
				return true;
			return false;
		}
		public bool HasFinTransactionFunctionFunction(GalteDexEnums.FinTransactionFunctions val)
		{
			if ((m_FinancialTransactions & ValueToMap((int)val)) > 0)
				return true;
			return false;
		}

		public bool HasFinTransactionFunctionFunction(GalteDexEnums.NonFinTransactionFunctions val)
		{
			if ((m_NonFinancialTransactions & ValueToMap((int)val)) > 0)
				return true;
			return false;
		}
		public bool HasRemoteFunction(GalteDexEnums.RemoteFunctions val)
		{
			if ((m_RemoteFunctions & ValueToMap((int)val)) > 0)
				return true;
			return false;
		}
		public bool HasDialogFunction(GalteDexEnums.DialogFunctions val)
		{
			if ((m_DialogFunctions & ValueToMap((int)val)) > 0)
				return true;
			return false;
		}


		public bool HasBanking
		{
			get { return m_HasBanking; }
		}
		public bool HasPetrol
		{
			get { return m_HasPetrol; }
		}
		public bool HasGastro
		{
			get { return m_HasGastro; }
		}


		internal GalteDexFeatures(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
		{
			m_valueTag = valueTag;
			Read(valueTag, readMessage);
		}
		/// <summary>
		/// Builds the local feature list, using protocol level 2 only when EFTSettings.ProtocolMode
		/// is 2 and 1 otherwise. The guide flags and bitmasks stay unset here, because only Read
		/// fills them.
		/// </summary>
		internal GalteDexFeatures(int guides, int autoCommit)
		{
			m_valueTag = GalteDexEnums.Values.Features;
			m_ProtocolLevel = 1;
			if (EFTSettings.ProtocolMode == 2)
				m_ProtocolLevel = 2;
			SetFeature("galtedex:ProtocolLevel", m_ProtocolLevel.ToString());
			SetFeature("galtedex:Guides", guides.ToString());
			SetFeature("galtedex:AutoCommit", autoCommit.ToString());
			// Publishes this instance through a static slot. A later construction replaces what
			// every reader of EFTFeatures sees.
			GalteDexCValue.EFTFeatures = this;
		}
		/// <summary>
		/// If no Features container is present, nothing is read and the object stays empty, but
		/// true is still returned.
		/// </summary>
		internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
		{
			if (galtedexMessage.ReadContainerDown(GalteDexEnums.Values.Features))
			{
				for (bool next = galtedexMessage.FindFirstChild(GalteDexEnums.Values.Feature); next; next = galtedexMessage.FindNextChild(GalteDexEnums.Values.Feature))
					AddTail(new GalteDexFeature(GalteDexEnums.Values.Feature, galtedexMessage));
				galtedexMessage.ReadContainerUp();

				// These flags are derived only after all children are stored, because Guides looks
				// its value up in childNodes.
				if ((Guides & (int)GalteDexEnums.GuidesFormat.Finance) > 0)
					m_HasBanking = true;
				if ((Guides & (int)GalteDexEnums.GuidesFormat.Petrol) > 0)
					m_HasPetrol = true;
				if ((Guides & (int)GalteDexEnums.GuidesFormat.Gastro) > 0)
					m_HasGastro = true;

				m_StatusFunctions = GetFeatureInt("galtedex:StatusFunctions");
				m_AdminFunctions = GetFeatureInt("galtedex:AdminFunctions");
				m_FinancialTransactions = GetFeatureInt("galtedex:FinancialTransactions");
				m_NonFinancialTransactions = GetFeatureInt("galtedex:NonFinancialTransactions");
				m_RemoteFunctions = GetFeatureInt("galtedex:RemoteFunctions");
				m_DialogFunctions = GetFeatureInt("galtedex:DialogFunctions");
				// A list without galtedex:ProtocolLevel leaves the level at 0.
				m_ProtocolLevel = GetFeatureInt("galtedex:ProtocolLevel");
			}
			return true;
		}
		internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
		{
			m_valueTag = valueTag;
			createMessage.InsertContainer(GalteDexEnums.Values.Features);

			InsertChilds(createMessage);

			createMessage.WriteContainerUp();
		}
	}
}
