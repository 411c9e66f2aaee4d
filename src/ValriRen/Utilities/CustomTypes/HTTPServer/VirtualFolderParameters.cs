using System;
namespace ValriRen.Utilities.CustomTypes.HTTPServer {
	/// <summary>
	/// Settings for one virtual folder. [Serializable] lets instances go through binary or SOAP
	/// formatters, so renaming the private fields changes the stored form.
	/// </summary>
	[Serializable] public class VirtualFolderParameters {
		string name;
		string path;
		bool directoryBrowsing;
		string htmlDefaultDocument;
		bool accessControl;
		public string Name {
			get {
				string result = name;
				return result;
			}
			set {
				name = value;
			}
		}
		public string Path {
			get {
				string result = path;
				return result;
			}
			set {
				path = value;
			}
		}
		public bool DirectoryBrowsing {
			get {
				bool result = directoryBrowsing;
				return result;
			}
			set {
				directoryBrowsing = value;
			}
		}
		public string HTMLDefaultDocument {
			get {
				string result = htmlDefaultDocument;
				return result;
			}
			set {
				htmlDefaultDocument = value;
			}
		}
		public bool AccessControl {
			get {
				bool result = accessControl;
				return result;
			}
			set {
				accessControl = value;
			}
		}
		/// <summary>
		/// Defaults start with empty text rather than null, listing off, and access control on.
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
