/*
 * Plain mutable settings holder for one virtual folder; every property reads or writes its backing
 * field with no validation.
 */
using System;
namespace ValriRen.Utilities.CustomTypes.HTTPServer {
	/// <summary>
	/// Formatter-based serialization, which this attribute enables, stores the private fields, so
	/// renaming them changes the serialized form.
	/// </summary>
	[Serializable] public class VirtualFolderParameters {
		string name;
		string path;
		bool directoryBrowsing;
		string htmlDefaultDocument;
		bool accessControl;
		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}
		public string Path {
			get {
				return path;
			}
			set {
				path = value;
			}
		}
		public bool DirectoryBrowsing {
			get {
				return directoryBrowsing;
			}
			set {
				directoryBrowsing = value;
			}
		}
		public string HTMLDefaultDocument {
			get {
				return htmlDefaultDocument;
			}
			set {
				htmlDefaultDocument = value;
			}
		}
		public bool AccessControl {
			get {
				return accessControl;
			}
			set {
				accessControl = value;
			}
		}
		/// <summary>
		/// Strings start empty rather than null, and AccessControl starts true while
		/// DirectoryBrowsing starts false.
		/// </summary>
		public VirtualFolderParameters() {
			Name = string.Empty;
			Path = string.Empty;
			DirectoryBrowsing = false;
			HTMLDefaultDocument = string.Empty;
			AccessControl = true;
		}
	}
}
