/*
 * Represents an XML-RPC struct as members keyed by name, so each name appears at most once.
 * XmlSerializer goes through the Members array: reading rebuilds the dictionary and writing copies
 * its values out. Callers use the indexer, Add, Set or ToKeyValueDicionary to read and change
 * members.
 */
namespace Ranorex.Plugin.Mobile.XmlRpc {
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;

	[Serializable()]
	[XmlType]
	public class RpcStruct {

		private Dictionary<string, Member> _Members;

		public RpcStruct() {
			this._Members = new Dictionary<string, Member>();
		}

		[XmlElement("member")]
		public Member[] Members {
			get {
				var returnValue = new Member[this._Members.Count];
				this._Members.Values.CopyTo(returnValue, 0);
				return returnValue;
			}
			// A null array yields an empty struct. If the array has duplicate names, the later
			// member wins, because the indexer assignment overwrites the earlier one.
			set {
				if(value == null) {
					this._Members = new Dictionary<string, Member>();
				} else {
					this._Members = new Dictionary<string, Member>(value.Length);
					foreach(var member in value) {
						this._Members[member.Name] = member;
					}
				}
			}
		}

		public Member this[string name] {
			get { return this._Members[name]; }
		}

		public IEnumerator<Member> GetEnumerator() {
			return this._Members.Values.GetEnumerator();
		}

		/// <summary>
		/// Throws ArgumentException if a member with the same name already exists; Set replaces the
		/// existing member instead.
		/// </summary>
		public void Add(Member member) {
			this._Members.Add(member.Name, member);
		}

		public void Set(Member member) {
			this._Members[member.Name] = member;
		}

		public XmlSchema GetSchema() {
			return null;
		}

		public void ReadXml(System.Xml.XmlReader reader) {
		}

		public void WriteXml(System.Xml.XmlWriter writer) {
			var serializer = new XmlSerializer(typeof(Member));
			foreach(var keyValuePair in this._Members) {
				serializer.Serialize(writer, keyValuePair.Value);
			}
		}

		/// <summary>
		/// Keys compare case-insensitively here, so two members whose names differ only in case
		/// make result.Add throw ArgumentException.
		/// </summary>
		public Dictionary<string, object> ToKeyValueDicionary() {
			var result = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
			foreach(var member in Members) {
				result.Add(member.Name, member.Value.Item);
			}
			return result;
		}

	}
}
