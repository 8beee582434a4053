/*
 * Fills the shared text table of ControlTexts in a static constructor, which the runtime runs
 * once, before the class is first used, so every other part of this partial class reads a complete
 * table. The table is a rectangular two-dimensional object array with one text per row. Rows come
 * in two groups: the prompts shown on the simulated terminal's display, and the labels of the
 * terminal window's menus, group boxes, buttons and check boxes.
 */
using System;

namespace TRMSimulator
{
	public static partial class ControlTexts
	{
		/// <summary>
		/// Texts of the terminal window and of its display.
		/// Column 0 the key, columns 1..12 the languages of GetLangId:
		/// en, de, fr, it, pl, hu, sl, hr, cs, sk, ro, bg. "<BR>" breaks a display text into two lines.
		/// </summary>
		static ControlTexts()
		{
			// Being rectangular, the array makes the compiler reject any row whose length differs
			// from the others. A new text therefore needs its key plus all twelve translations,
			// and a new language needs a column added to every row. The cells are typed object
			// though each holds a string, so a reader must cast them. In most window rows the
			// later languages repeat the English text, so the terminal window shows English labels
			// for them. The lbTimeoutAutoInsert text carries a {0} format placeholder for the
			// seconds, which each translation has to keep.
			g_translations = new object[,]
			{
				// display: the prompt of the EFTDriver states
				{ "dspClosed", "Terminal closed", "Terminal geschlossen", "Terminal fermé", "Terminale chiuso", "Terminal zamknięty", "Terminál zárva", "Terminal zaprt", "Terminal zatvoren", "Terminál uzavřen", "Terminál zatvorený", "Terminal închis", "Терминалът е затворен" },
				{ "dspWelcome", "Welcome", "Willkommen", "Bienvenue", "Benvenuti", "Witamy", "Üdvözöljük", "Dobrodošli", "Dobro došli", "Vítejte", "Vitajte", "Bun venit", "Добре дошли" },
				{ "dspPleaseWait", "Please wait", "Bitte warten", "Veuillez patienter", "Attendere prego", "Proszę czekać", "Kérem, várjon", "Prosimo, počakajte", "Molimo pričekajte", "Čekejte prosím", "Čakajte, prosím", "Vă rugăm așteptați", "Моля, изчакайте" },
				{ "dspInsertCard", "Insert card", "Karte einstecken", "Insérer la carte", "Inserire la carta", "Włóż kartę", "Helyezze be a kártyát", "Vstavite kartico", "Umetnite karticu", "Vložte kartu", "Vložte kartu", "Introduceți cardul", "Поставете картата" },
				{ "dspWaitAmount", "Waiting for amount", "Warten auf Betrag", "Attente du montant", "Attesa importo", "Oczekiwanie na kwotę", "Összegre vár", "Čakanje na znesek", "Čeka se iznos", "Čekání na částku", "Čaká sa na sumu", "Se așteaptă suma", "Изчакване на сума" },
				{ "dspTip", "Tip + OK", "Trinkgeld + OK", "Pourboire + OK", "Mancia + OK", "Napiwek + OK", "Borravaló + OK", "Napitnina + OK", "Napojnica + OK", "Spropitné + OK", "Prepitné + OK", "Bacșiș + OK", "Бакшиш + OK" },
				{ "dspEnterPin", "Enter PIN + OK", "PIN eingeben + OK", "Saisir le PIN + OK", "Digitare il PIN + OK", "Wprowadź PIN + OK", "PIN megadása + OK", "Vnesite PIN + OK", "Unesite PIN + OK", "Zadejte PIN + OK", "Zadajte PIN + OK", "Introduceți PIN + OK", "Въведете ПИН + OK" },
				{ "dspConfirm", "Confirm amount: OK", "Betrag bestätigen: OK", "Confirmer le montant: OK", "Confermare l'importo: OK", "Potwierdź kwotę: OK", "Összeg jóváhagyása: OK", "Potrdite znesek: OK", "Potvrdite iznos: OK", "Potvrďte částku: OK", "Potvrďte sumu: OK", "Confirmați suma: OK", "Потвърдете сумата: OK" },
				{ "dspAuthorising", "Authorisation...", "Autorisierung...", "Autorisation...", "Autorizzazione...", "Autoryzacja...", "Engedélyezés...", "Avtorizacija...", "Autorizacija...", "Autorizace...", "Autorizácia...", "Autorizare...", "Авторизация..." },
				{ "dspApprovedRemove", "Approved<BR>Remove card", "Zahlung erfolgt<BR>Karte entnehmen", "Paiement accepté<BR>Retirer la carte", "Pagamento accettato<BR>Rimuovere la carta", "Zaakceptowano<BR>Wyjmij kartę", "Elfogadva<BR>Vegye ki a kártyát", "Odobreno<BR>Odstranite kartico", "Odobreno<BR>Izvadite karticu", "Schváleno<BR>Vyjměte kartu", "Schválené<BR>Vyberte kartu", "Aprobat<BR>Retrageți cardul", "Одобрено<BR>Извадете картата" },
				{ "dspApproved", "Transaction approved", "Zahlung erfolgt", "Paiement accepté", "Pagamento accettato", "Transakcja zaakceptowana", "Tranzakció elfogadva", "Transakcija odobrena", "Transakcija odobrena", "Transakce schválena", "Transakcia schválená", "Tranzacție aprobată", "Трансакцията е одобрена" },
				{ "dspAbortedRemove", "Aborted<BR>Remove card", "Abbruch<BR>Karte entnehmen", "Interruption<BR>Retirer la carte", "Interruzione<BR>Rimuovere la carta", "Przerwano<BR>Wyjmij kartę", "Megszakítva<BR>Vegye ki a kártyát", "Prekinjeno<BR>Odstranite kartico", "Prekinuto<BR>Izvadite karticu", "Přerušeno<BR>Vyjměte kartu", "Prerušené<BR>Vyberte kartu", "Întrerupt<BR>Retrageți cardul", "Прекъснато<BR>Извадете картата" },
				{ "dspAborted", "Transaction aborted", "Abbruch", "Transaction interrompue", "Transazione interrotta", "Transakcja przerwana", "Tranzakció megszakítva", "Transakcija prekinjena", "Transakcija prekinuta", "Transakce přerušena", "Transakcia prerušená", "Tranzacție întreruptă", "Трансакцията е прекъсната" },
				{ "dspChooseCurrency", "Choose currency", "Währung wählen", "Choisir la monnaie", "Scegliere la valuta", "Wybierz walutę", "Válasszon pénznemet", "Izberite valuto", "Odaberite valutu", "Zvolte měnu", "Zvoľte menu", "Alegeți moneda", "Изберете валута" },
				{ "dspMenu", "SK1 Balance<BR>SK2 System", "SK1 Abschluss<BR>SK2 System", "SK1 Bouclement<BR>SK2 Système", "SK1 Chiusura<BR>SK2 Sistema", "SK1 Zamknięcie<BR>SK2 System", "SK1 Zárás<BR>SK2 Rendszer", "SK1 Zaključek<BR>SK2 Sistem", "SK1 Zaključak<BR>SK2 Sustav", "SK1 Uzávěrka<BR>SK2 Systém", "SK1 Uzávierka<BR>SK2 Systém", "SK1 Închidere<BR>SK2 Sistem", "SK1 Приключване<BR>SK2 Система" },
				{ "dspMenuBalance", "SK1 Day-end balance", "SK1 Tagesabschluss", "SK1 Bouclement journalier", "SK1 Chiusura giornaliera", "SK1 Zamknięcie dnia", "SK1 Napi zárás", "SK1 Dnevni zaključek", "SK1 Dnevni zaključak", "SK1 Denní uzávěrka", "SK1 Denná uzávierka", "SK1 Închidere zilnică", "SK1 Дневно приключване" },
				{ "dspMenuSystem", "SK1 Configuration<BR>SK2 Initialisation", "SK1 Konfiguration<BR>SK2 Initialisierung", "SK1 Configuration<BR>SK2 Initialisation", "SK1 Configurazione<BR>SK2 Inizializzazione", "SK1 Konfiguracja<BR>SK2 Inicjalizacja", "SK1 Konfiguráció<BR>SK2 Inicializálás", "SK1 Konfiguracija<BR>SK2 Inicializacija", "SK1 Konfiguracija<BR>SK2 Inicijalizacija", "SK1 Konfigurace<BR>SK2 Inicializace", "SK1 Konfigurácia<BR>SK2 Inicializácia", "SK1 Configurare<BR>SK2 Inițializare", "SK1 Конфигурация<BR>SK2 Инициализация" },
				{ "dspBalance", "Day-end balance", "Tagesabschluss", "Bouclement journalier", "Chiusura giornaliera", "Zamknięcie dnia", "Napi zárás", "Dnevni zaključek", "Dnevni zaključak", "Denní uzávěrka", "Denná uzávierka", "Închidere zilnică", "Дневно приключване" },
				{ "dspInit", "Initialisation", "Initialisierung", "Initialisation", "Inizializzazione", "Inicjalizacja", "Inicializálás", "Inicializacija", "Inicijalizacija", "Inicializace", "Inicializácia", "Inițializare", "Инициализация" },
				{ "dspConfig", "Configuration", "Konfiguration", "Configuration", "Configurazione", "Konfiguracja", "Konfiguráció", "Konfiguracija", "Konfiguracija", "Konfigurace", "Konfigurácia", "Configurare", "Конфигурация" },
				{ "dspDownload", "Software download", "Software-Download", "Téléchargement du logiciel", "Download del software", "Pobieranie oprogramowania", "Szoftverletöltés", "Prenos programske opreme", "Preuzimanje softvera", "Stahování softwaru", "Sťahovanie softvéru", "Descărcare software", "Изтегляне на софтуер" },
				{ "dspSubmit", "Data submission", "Datenübermittlung", "Transmission des données", "Trasmissione dati", "Przesyłanie danych", "Adatküldés", "Pošiljanje podatkov", "Slanje podataka", "Odesílání dat", "Odosielanie údajov", "Transmitere date", "Изпращане на данни" },
				{ "dspWaiterId", "Waiter no. + OK", "Kellner-Nr. + OK", "N° serveur + OK", "N. cameriere + OK", "Nr kelnera + OK", "Pincérszám + OK", "Št. natakarja + OK", "Br. konobara + OK", "Č. číšníka + OK", "Č. čašníka + OK", "Nr. ospătar + OK", "№ сервитьор + OK" },
				{ "dspPassword", "Password + OK", "Passwort + OK", "Mot de passe + OK", "Password + OK", "Hasło + OK", "Jelszó + OK", "Geslo + OK", "Lozinka + OK", "Heslo + OK", "Heslo + OK", "Parolă + OK", "Парола + OK" },
				{ "dspTable", "Table no. + OK", "Tisch-Nr. + OK", "N° de table + OK", "N. tavolo + OK", "Nr stolika + OK", "Asztalszám + OK", "Št. mize + OK", "Br. stola + OK", "Č. stolu + OK", "Č. stola + OK", "Nr. masă + OK", "№ маса + OK" },
				{ "dspPrintBill", "Print bill?<BR>Yes / No", "Rechnung drucken?<BR>Ja / Nein", "Imprimer l'addition?<BR>Oui / Non", "Stampare il conto?<BR>Sì / No", "Drukować rachunek?<BR>Tak / Nie", "Számla nyomtatása?<BR>Igen / Nem", "Natisnem račun?<BR>Da / Ne", "Ispisati račun?<BR>Da / Ne", "Tisknout účet?<BR>Ano / Ne", "Tlačiť účet?<BR>Áno / Nie", "Tipăriți nota?<BR>Da / Nu", "Печат на сметка?<BR>Да / Не" },
				{ "dspPayMode", "SK1 Cash  SK2 Split  SK4 Card", "SK1 Bar  SK2 Teilen  SK4 Karte", "SK1 Espèces  SK2 Partager  SK4 Carte", "SK1 Contanti  SK2 Dividere  SK4 Carta", "SK1 Gotówka  SK2 Podział  SK4 Karta", "SK1 Készpénz  SK2 Megosztás  SK4 Kártya", "SK1 Gotovina  SK2 Delitev  SK4 Kartica", "SK1 Gotovina  SK2 Podjela  SK4 Kartica", "SK1 Hotově  SK2 Rozdělit  SK4 Kartou", "SK1 Hotovosť  SK2 Rozdeliť  SK4 Karta", "SK1 Numerar  SK2 Împărțire  SK4 Card", "SK1 В брой  SK2 Разделяне  SK4 Карта" },
				{ "dspPayModeSplit", "SK1 Cash  SK4 Card", "SK1 Bar  SK4 Karte", "SK1 Espèces  SK4 Carte", "SK1 Contanti  SK4 Carta", "SK1 Gotówka  SK4 Karta", "SK1 Készpénz  SK4 Kártya", "SK1 Gotovina  SK4 Kartica", "SK1 Gotovina  SK4 Kartica", "SK1 Hotově  SK4 Kartou", "SK1 Hotovosť  SK4 Karta", "SK1 Numerar  SK4 Card", "SK1 В брой  SK4 Карта" },
				{ "dspSplitAmount", "Partial amount + OK", "Teilbetrag + OK", "Montant partiel + OK", "Importo parziale + OK", "Kwota częściowa + OK", "Részösszeg + OK", "Delni znesek + OK", "Djelomični iznos + OK", "Částečná částka + OK", "Čiastočná suma + OK", "Sumă parțială + OK", "Частична сума + OK" },
				{ "dspAmountTooHigh", "Amount too high", "Betrag zu hoch", "Montant trop élevé", "Importo troppo alto", "Kwota za wysoka", "Túl magas összeg", "Znesek previsok", "Iznos previsok", "Příliš vysoká částka", "Príliš vysoká suma", "Sumă prea mare", "Сумата е твърде висока" },
				{ "dspNoBill", "No open bill", "Keine offene Rechnung", "Pas d'addition ouverte", "Nessun conto aperto", "Brak otwartego rachunku", "Nincs nyitott számla", "Ni odprtega računa", "Nema otvorenog računa", "Žádný otevřený účet", "Žiadny otvorený účet", "Nicio notă deschisă", "Няма отворена сметка" },
				{ "dspInvalidTable", "Invalid table no.", "Ungültige Tisch-Nr.", "N° de table invalide", "N. tavolo non valido", "Nieprawidłowy nr stolika", "Érvénytelen asztalszám", "Neveljavna št. mize", "Neispravan br. stola", "Neplatné č. stolu", "Neplatné č. stola", "Nr. masă invalid", "Невалиден № маса" },
				{ "dspInvalidWaiter", "Invalid waiter", "Ungültiger Kellner", "Serveur invalide", "Cameriere non valido", "Nieprawidłowy kelner", "Érvénytelen pincér", "Neveljaven natakar", "Neispravan konobar", "Neplatný číšník", "Neplatný čašník", "Ospătar invalid", "Невалиден сервитьор" },
				{ "dspNoAnswer", "No answer from cash register", "Keine Antwort der Kasse", "Pas de réponse de la caisse", "Nessuna risposta dalla cassa", "Brak odpowiedzi kasy", "Nincs válasz a pénztártól", "Ni odgovora blagajne", "Nema odgovora blagajne", "Pokladna neodpovídá", "Pokladnica neodpovedá", "Casa nu răspunde", "Касата не отговаря" },
				{ "dspPrintReceipt", "Printing receipt", "Beleg wird gedruckt", "Impression du ticket", "Stampa ricevuta", "Drukowanie potwierdzenia", "Bizonylat nyomtatása", "Tiskanje potrdila", "Ispis potvrde", "Tisk dokladu", "Tlač dokladu", "Tipărire chitanță", "Печат на бележка" },
				{ "dspScanQr", "Scan QR code", "QR-Code scannen", "Scanner le code QR", "Scansionare il codice QR", "Zeskanuj kod QR", "Olvassa be a QR-kódot", "Skenirajte kodo QR", "Skenirajte QR kod", "Naskenujte QR kód", "Naskenujte QR kód", "Scanați codul QR", "Сканирайте QR кода" },

				// the terminal window
				{ "mnuSettings", "Settings", "Einstellungen", "Paramètres", "Impostazioni", "Settings", "Settings", "Settings", "Settings", "Settings", "Settings", "Settings", "Settings" },
				{ "mnuSetup", "Setup...", "Einrichtung...", "Installation...", "Installazione...", "Setup...", "Setup...", "Setup...", "Setup...", "Setup...", "Setup...", "Setup...", "Setup..." },
				{ "mnuConfig", "Configuration...", "Konfiguration...", "Configuration...", "Configurazione...", "Configuration...", "Configuration...", "Configuration...", "Configuration...", "Configuration...", "Configuration...", "Configuration...", "Configuration..." },
				{ "mnuProfile", "Profile...", "Profil...", "Profil...", "Profilo...", "Profile...", "Profile...", "Profile...", "Profile...", "Profile...", "Profile...", "Profile...", "Profile..." },
				{ "mnuWindows", "Windows", "Fenster", "Fenêtres", "Finestre", "Windows", "Windows", "Windows", "Windows", "Windows", "Windows", "Windows", "Windows" },
				{ "mnuLog", "Log window", "Logfenster", "Fenêtre du journal", "Finestra log", "Log window", "Log window", "Log window", "Log window", "Log window", "Log window", "Log window", "Log window" },
				{ "mnuStatus", "Status window", "Statusfenster", "Fenêtre d'état", "Finestra di stato", "Status window", "Status window", "Status window", "Status window", "Status window", "Status window", "Status window", "Status window" },
				{ "gbCard", "Card", "Karte", "Carte", "Carta", "Card", "Card", "Card", "Card", "Card", "Card", "Card", "Card" },
				{ "lbLanguage", "Language", "Sprache", "Langue", "Lingua", "Language", "Language", "Language", "Language", "Language", "Language", "Language", "Language" },
				{ "lbCurrency", "Currency", "Währung", "Monnaie", "Valuta", "Currency", "Currency", "Currency", "Currency", "Currency", "Currency", "Currency", "Currency" },
				{ "btInsertCard", "Insert", "Einstecken", "Insérer", "Inserire", "Insert", "Insert", "Insert", "Insert", "Insert", "Insert", "Insert", "Insert" },
				{ "btRemoveCard", "Remove", "Entfernen", "Retirer", "Rimuovere", "Remove", "Remove", "Remove", "Remove", "Remove", "Remove", "Remove", "Remove" },
				{ "lbNoCard", "No card", "Keine Karte", "Pas de carte", "Nessuna carta", "No card", "No card", "No card", "No card", "No card", "No card", "No card", "No card" },
				{ "lbTimeoutAutoInsert", "Insert in {0} s", "Einstecken in {0} s", "Insertion dans {0} s", "Inserimento tra {0} s", "Insert in {0} s", "Insert in {0} s", "Insert in {0} s", "Insert in {0} s", "Insert in {0} s", "Insert in {0} s", "Insert in {0} s", "Insert in {0} s" },
				{ "gbAuth", "Authorisation", "Autorisierung", "Autorisation", "Autorizzazione", "Authorisation", "Authorisation", "Authorisation", "Authorisation", "Authorisation", "Authorisation", "Authorisation", "Authorisation" },
				{ "btApprove", "Approve", "Genehmigen", "Accepter", "Approvare", "Approve", "Approve", "Approve", "Approve", "Approve", "Approve", "Approve", "Approve" },
				{ "btDecline", "Decline", "Ablehnen", "Refuser", "Rifiutare", "Decline", "Decline", "Decline", "Decline", "Decline", "Decline", "Decline", "Decline" },
				{ "gbSwitches", "Connections", "Verbindungen", "Connexions", "Connessioni", "Connections", "Connections", "Connections", "Connections", "Connections", "Connections", "Connections", "Connections" },
				{ "cbAuthOnline", "Host online", "Host online", "Hôte en ligne", "Host online", "Host online", "Host online", "Host online", "Host online", "Host online", "Host online", "Host online", "Host online" },
				{ "cbConnPMS", "PMS connection", "PMS-Verbindung", "Connexion PMS", "Connessione PMS", "PMS connection", "PMS connection", "PMS connection", "PMS connection", "PMS connection", "PMS connection", "PMS connection", "PMS connection" },
				{ "cbConnECR", "ECR connection", "Kassenverbindung", "Connexion caisse", "Connessione cassa", "ECR connection", "ECR connection", "ECR connection", "ECR connection", "ECR connection", "ECR connection", "ECR connection", "ECR connection" },
				{ "cbPrinter", "Printer ready", "Drucker bereit", "Imprimante prête", "Stampante pronta", "Printer ready", "Printer ready", "Printer ready", "Printer ready", "Printer ready", "Printer ready", "Printer ready", "Printer ready" },
				{ "btYes", "Yes", "Ja", "Oui", "Sì", "Tak", "Igen", "Da", "Da", "Ano", "Áno", "Da", "Да" },
				{ "btNo", "No", "Nein", "Non", "No", "Nie", "Nem", "Ne", "Ne", "Ne", "Nie", "Nu", "Не" },
			};
		}
	}
}
