/*
 * Holds the session options sent to the terminal and parses them back from a list of
 * ProtocolOption elements. Read matches each ProtocolOption by its OptionType string and stores
 * its integer in the matching field. Insert first narrows the options against the terminal's
 * GalteDexFeatures, then writes one ProtocolOption per setting and picks some of them by protocol
 * level. The boolean properties store 1 or 0 in their integer fields, and any positive value read
 * back counts as true.
 */
#region Using



#endregion

namespace TorteTia
{
	public class GalteDexProtocolOptions : GalteDexCValue
	{

		internal int m_AutoCommit;
		internal int m_CommitTimeout = 60;
		/// <summary>
		/// Starts with all three guide flags set; Insert trims this to what the terminal reports.
		/// </summary>
		internal int m_Guides = (int)(GalteDexEnums.GuidesFormat.Finance | GalteDexEnums.GuidesFormat.Petrol | GalteDexEnums.GuidesFormat.Gastro);

		internal int m_AutoProceed = 1;

		/// <summary>
		/// Stays at level 1 unless Read or Insert sets another value.
		/// </summary>
		internal int m_ProtocolLevel = 1;
		internal int m_CardInsertionTimeout = 60;
		internal int m_CardRemovalTimeout = 60;
		internal int m_ProceedTimeout = 60;
		internal int m_PartialApproval;
		public bool AutoCommit
		{
			// Any positive value counts as true, so a 2 parsed from a message also reads as on.
			get { return m_AutoCommit > 0; }
			set
			{
				if (value == true)
					m_AutoCommit = 1;
				else
					m_AutoCommit = 0;
			}
		}
		public int CommitTimeout
		{
			get { return m_CommitTimeout; }
			set { m_CommitTimeout = value; }
		}
		public int Guides
		{
			get { return m_Guides; }
			set { m_Guides = value; }
		}

		public bool AutoProceed
		{
			get { return m_AutoProceed > 0; }
			set
			{
				if (value == true)
					m_AutoProceed = 1;
				else
					m_AutoProceed = 0;
			}
		}
		public int ProceedTimeout
		{
			get { return m_ProceedTimeout; }
			set { m_ProceedTimeout = value; }
		}
		public int CardInsertionTimeout
		{
			get { return m_CardInsertionTimeout; }
			set { m_CardInsertionTimeout = value; }
		}
		public int CardRemovalTimeout
		{
			get { return m_CardRemovalTimeout; }
			set { m_CardRemovalTimeout = value; }
		}
		public int PartialApproval
		{
			get { return m_PartialApproval; }
			set { m_PartialApproval = value; }
		}
		internal GalteDexProtocolOptions(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
		{
			m_valueTag = valueTag;
			Read(valueTag, readMessage);
		}
		/// <summary>
		/// Takes auto-commit as a raw int, not a bool. The other fields keep their defaults.
		/// </summary>
		public GalteDexProtocolOptions(int autoCommit, int commitTimeout)
		{
			m_AutoCommit = autoCommit;
			m_CommitTimeout = commitTimeout;
			m_valueTag = GalteDexEnums.Values.ProtocolOptionList;
		}
		internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
		{
			m_valueTag = valueTag;

			// Returns false when the container is missing, leaving every field at its default.
			if (readMessage.ReadContainerDown(valueTag))
			{
				for (bool next = readMessage.FindFirstChild(GalteDexEnums.Values.ProtocolOption); next; next = readMessage.FindNextChild(GalteDexEnums.Values.ProtocolOption))
				{
					if (readMessage.ReadContainerDown() == true)
					{
						// Option names are compared exactly. Unknown names are ignored, and a
						// repeated name keeps its last value.
						string option = readMessage.ReadAttributeString(GalteDexEnums.Values.OptionType);
						if (option == "galtedex:Guides")
							m_Guides = readMessage.ReadInt((GalteDexEnums.Values)readMessage.containerValueTag);
						if (option == "galtedex:AutoCommit")
							m_AutoCommit = readMessage.ReadInt((GalteDexEnums.Values)readMessage.containerValueTag);
						if (option == "galtedex:CommitTimeout")
							m_CommitTimeout = readMessage.ReadInt((GalteDexEnums.Values)readMessage.containerValueTag);
						if (option == "galtedex:ProtocolLevel")
							m_ProtocolLevel = readMessage.ReadInt((GalteDexEnums.Values)readMessage.containerValueTag);
						if (option == "galtedex:AutoProceed")
							m_AutoProceed = readMessage.ReadInt((GalteDexEnums.Values)readMessage.containerValueTag);
						if (option == "galtedex:ProceedTimeout")
							m_ProceedTimeout = readMessage.ReadInt((GalteDexEnums.Values)readMessage.containerValueTag);
						if (option == "galtedex:CardInsertionTimeout")
							m_CardInsertionTimeout = readMessage.ReadInt((GalteDexEnums.Values)readMessage.containerValueTag);
						if (option == "galtedex:CardRemovalTimeout")
							m_CardRemovalTimeout = readMessage.ReadInt((GalteDexEnums.Values)readMessage.containerValueTag);
						if (option == "pay:PartialApproval")
							m_PartialApproval = readMessage.ReadInt((GalteDexEnums.Values)readMessage.containerValueTag);
						readMessage.ReadContainerUp();
					}
				}
				readMessage.ReadContainerUp();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Changes the fields before writing, so the narrowed guides and the raised level stay on
		/// this object after the call.
		/// </summary>
		internal void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage, GalteDexFeatures TerminalFeatures)
		{
			m_valueTag = valueTag;

			if (TerminalFeatures != null)
			{
				// Keeps only the guide bits both sides have. For example, all three flags ANDed
				// with a terminal offering only Finance leaves Finance. A terminal without
				// galtedex:Guides reports 0 and so clears every bit.
				m_Guides &= TerminalFeatures.Guides;
				// The level is only ever raised to 2 here, never lowered.
				if (TerminalFeatures.ProtocolLevel == 2)
					m_ProtocolLevel = 2;
			}

			createMessage.InsertContainer(valueTag);

			// These six options are always written, in this order: level, guides, auto-commit,
			// commit timeout, card insertion timeout and card removal timeout.
			createMessage.InsertContainer(GalteDexEnums.Values.ProtocolOption);
			createMessage.SetAttributeString(GalteDexEnums.Values.OptionType, "galtedex:ProtocolLevel");
			createMessage.InsertInt((GalteDexEnums.Values)createMessage.containerValueTag, m_ProtocolLevel);
			createMessage.WriteContainerUp();

			createMessage.InsertContainer(GalteDexEnums.Values.ProtocolOption);
			createMessage.SetAttributeString(GalteDexEnums.Values.OptionType, "galtedex:Guides");
			createMessage.InsertInt((GalteDexEnums.Values)createMessage.containerValueTag, m_Guides);
			createMessage.WriteContainerUp();

			createMessage.InsertContainer(GalteDexEnums.Values.ProtocolOption);
			createMessage.SetAttributeString(GalteDexEnums.Values.OptionType, "galtedex:AutoCommit");
			createMessage.InsertInt((GalteDexEnums.Values)createMessage.containerValueTag, m_AutoCommit);
			createMessage.WriteContainerUp();

			createMessage.InsertContainer(GalteDexEnums.Values.ProtocolOption);
			createMessage.SetAttributeString(GalteDexEnums.Values.OptionType, "galtedex:CommitTimeout");
			createMessage.InsertInt((GalteDexEnums.Values)createMessage.containerValueTag, m_CommitTimeout);
			createMessage.WriteContainerUp();

			createMessage.InsertContainer(GalteDexEnums.Values.ProtocolOption);
			createMessage.SetAttributeString(GalteDexEnums.Values.OptionType, "galtedex:CardInsertionTimeout");
			createMessage.InsertInt((GalteDexEnums.Values)createMessage.containerValueTag, m_CardInsertionTimeout);
			createMessage.WriteContainerUp();

			createMessage.InsertContainer(GalteDexEnums.Values.ProtocolOption);
			createMessage.SetAttributeString(GalteDexEnums.Values.OptionType, "galtedex:CardRemovalTimeout");
			createMessage.InsertInt((GalteDexEnums.Values)createMessage.containerValueTag, m_CardRemovalTimeout);
			createMessage.WriteContainerUp();

			// Partial approval is sent only from level 2 on and only when it is non-zero.
			if (m_ProtocolLevel >= 2)
			{
				if (m_PartialApproval != 0)
				{
					createMessage.InsertContainer(GalteDexEnums.Values.ProtocolOption);
					createMessage.SetAttributeString(GalteDexEnums.Values.OptionType, "pay:PartialApproval");
					createMessage.InsertInt((GalteDexEnums.Values)createMessage.containerValueTag, m_PartialApproval);
					createMessage.WriteContainerUp();
				}
			}

			// AutoProceed and ProceedTimeout are sent only at exactly level 1. A level of 0 parsed
			// from a message writes neither.
			if (m_ProtocolLevel == 1)
			{
				createMessage.InsertContainer(GalteDexEnums.Values.ProtocolOption);
				createMessage.SetAttributeString(GalteDexEnums.Values.OptionType, "galtedex:AutoProceed");
				createMessage.InsertInt((GalteDexEnums.Values)createMessage.containerValueTag, m_AutoProceed);
				createMessage.WriteContainerUp();

				createMessage.InsertContainer(GalteDexEnums.Values.ProtocolOption);
				createMessage.SetAttributeString(GalteDexEnums.Values.OptionType, "galtedex:ProceedTimeout");
				createMessage.InsertInt((GalteDexEnums.Values)createMessage.containerValueTag, m_ProceedTimeout);
				createMessage.WriteContainerUp();
			}
			createMessage.WriteContainerUp();
		}
	}
}
