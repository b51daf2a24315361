/*
 * Pairs a user text with its translation. The translation is recomputed on every set through an
 * optional language manager, and with no manager the text is used unchanged.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.EquipmentManagement {
	public class UpdateRateAlternative {
		private string translated;
		private string user;
		private ILanguageManager languageManager;
		public string User {
			get { return user; }
			set {
				user = value;
				translate(value);
			}
		}
		public string Translated {
			get { return translated; }
			set {
				// Translates the given text; User keeps its old value.
				translate(value);
			}
		}
		public UpdateRateAlternative(string user, ILanguageManager languageManager) {
			// Must be assigned before User, because the User setter calls translate, which reads
			// the manager.
			this.languageManager = languageManager;
			this.User = user;
		}
		private void translate(string text) {
			this.translated = languageManager != null ? languageManager.GetString(text) : text;
		}
	}
}
