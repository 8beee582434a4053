/*
 * Defines the transaction types as an enum, plus a table that maps lower-case, hyphenated function
 * strings to them. getType walks the table and returns the type of the first entry whose function
 * text matches exactly, so turning a transaction name into a type is a single call. Anything
 * unmatched, including null and the empty string, becomes EFT_X_INVALID.
 */
using System.Data.SQLite;

namespace TRMSimulator
{
	/// <summary>
	/// Members take integer values from 0 in declaration order, so EFT_X_INVALID is 0 and is also
	/// the default value of the type. Inserting a member anywhere but at the end renumbers every
	/// later member, which matters wherever these values are stored or compared as numbers.
	/// </summary>
	public enum EFT_XACT_TYPE {EFT_X_INVALID, EFT_X_DEBIT, EFT_X_PREAUTH, EFT_X_DEBIT_PREAUT, EFT_X_DEBIT_WITH_CB,
		EFT_X_CASH_ADVANCE, EFT_X_MAIL_ORDER, EFT_X_CREDIT, EFT_X_REVERSAL, EFT_X_RESERVATION, EFT_X_REFERRAL,
		EFT_X_TIP, EFT_X_TIP_REVERSAL, EFT_X_RESERVED, EFT_X_RESERVED_REFERRED, EFT_X_RESERVATION_CANCEL, EFT_X_OWN_RISK,
		EFT_X_DOWN_TIME, EFT_X_RESERVATION_EXTEND, EFT_X_TOTAL, EFT_X_TOPUP, EFT_X_TOPUP_REVERSAL, EFT_X_COUPON,
		EFT_X_COUPON_REVERSAL, EFT_X_CARD_ACTIVATION, EFT_X_CARD_ACTIVATION_REVERSAL,
		EFT_X_LOAD, EFT_X_COLLECT, EFT_X_BUY, EFT_X_LOAD_REVERSAL, EFT_X_COLLECT_REVERSAL, EFT_X_BUY_REVERSAL,
		EFT_X_CARD_BALANCE, EFT_X_TOTAL_ABS} ;

	public static class TransactionCode
	{

		/// <summary>
		/// Pairs one transaction type with the exact text that names it.
		/// </summary>
		public struct TransactionCodeEntry {
		public EFT_XACT_TYPE type;
			public string function;

			public TransactionCodeEntry(EFT_XACT_TYPE t, string fn) {
				type = t; function = fn;
			}
		}

		/// <summary>
		/// EFT_X_TOTAL and EFT_X_TOTAL_ABS have no entry here, so getType never returns them. The
		/// final entry maps the empty string to EFT_X_INVALID, giving the same result as the
		/// fallback after the loop.
		/// </summary>
		public static TransactionCodeEntry[] TransactionCodeTable = new TransactionCodeEntry[] {
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_DEBIT, "debit"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_DEBIT_WITH_CB, "debit-wCB"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_CASH_ADVANCE, "cash-advance"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_MAIL_ORDER, "mail-order"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_CREDIT, "credit"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_REVERSAL, "reversal"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_RESERVATION, "reservation"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_RESERVATION_EXTEND, "reservation-extend"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_REFERRAL, "referral"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_TIP, "tip"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_TIP_REVERSAL, "tip-reversal"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_RESERVED, "reserved"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_RESERVED_REFERRED, "reserved-referred"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_RESERVATION_CANCEL, "reservation-cancellation"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_OWN_RISK, "own-risk"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_DOWN_TIME, "down-time"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_TOPUP, "topup"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_TOPUP_REVERSAL, "topup-reversal"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_COUPON, "coupon"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_COUPON_REVERSAL, "coupon-reversal"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_CARD_ACTIVATION, "card-activation"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_CARD_ACTIVATION_REVERSAL, "card-activation-reversal"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_CARD_BALANCE, "card-balance"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_PREAUTH, "preauthorization"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_DEBIT_PREAUT, "debit-preaut"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_LOAD, "load"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_COLLECT, "collect"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_BUY, "buy"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_LOAD_REVERSAL, "load-reversal"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_COLLECT_REVERSAL, "collect-reversal"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_BUY_REVERSAL, "buy-reversal"),
			new TransactionCodeEntry(EFT_XACT_TYPE.EFT_X_INVALID, "")
		};

		/// <summary>
		/// Matching uses ordinal, case-sensitive string equality, so "Debit" or "debit " yields
		/// EFT_X_INVALID. A null function matches no entry, since none holds a null string, and it
		/// reaches the fallback return.
		/// </summary>
		public static EFT_XACT_TYPE getType(string function) {
			int i = 0; foreach (TransactionCodeEntry tce in TransactionCodeTable) {
			if (function == tce.function) return tce.type;
				i++;
			}
			return EFT_XACT_TYPE.EFT_X_INVALID;
		}
	}
}
