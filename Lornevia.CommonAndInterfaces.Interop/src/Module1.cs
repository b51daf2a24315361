/*
 * Exposes text symbols as static sbyte* fields, plus parameterless getters that hand text
 * addresses back as IntPtr. Most getters return the IntPtr.Zero literal and read nothing. Seven
 * getters instead cast a matching public field whose name ends in Symbol, and that cast is the
 * only link between the getters and the fields. All state is static and process-wide, with no
 * locking and no call order to respect, because static pointer fields are already null before
 * first access. An address stored in one of the seven Symbol fields is what its getter returns on
 * the next call, until it is overwritten or reset.
 */
using System;

namespace Lornevia.CommonAndInterfaces.Interop
{
    /// <summary>
    /// Symbols of the native text table that the text getters read. No text is held here: the pointers
    /// stay null and the functions return IntPtr.Zero, so the getters return null.
    /// </summary>
    public static unsafe class Module1
    {
        /// <summary>
        /// Every bare field from here down has no initializer, so the runtime zero-fills it to a
        /// null pointer when the type is prepared. Each is public and not readonly, so any code in
        /// an unsafe context can overwrite it. No getter in this class reads any of these
        /// short-named fields, so assigning one changes only what direct readers of that field see.
        /// A direct reader that follows the pointer must check for null first, because nothing in
        /// this class ever stores a non-null value.
        /// </summary>
        public static sbyte* arn;
        public static sbyte* ass;
        public static sbyte* aun;
        public static sbyte* awe;
        public static sbyte* awf;
        public static sbyte* awn;
        public static sbyte* awo;
        public static sbyte* awp;
        public static sbyte* awq;
        public static sbyte* aws;
        public static sbyte* awt;
        public static sbyte* axe;
        public static sbyte* axr;
        public static sbyte* axt;
        public static sbyte* axu;
        public static sbyte* axv;
        public static sbyte* axw;
        public static sbyte* axx;
        public static sbyte* axy;
        public static sbyte* axz;
        public static sbyte* aya;
        public static sbyte* ayb;
        public static sbyte* ayc;
        public static sbyte* ayd;
        public static sbyte* aye;
        public static sbyte* ayf;
        public static sbyte* ayg;
        public static sbyte* ayh;
        public static sbyte* ayi;
        public static sbyte* ayj;
        public static sbyte* ayk;
        public static sbyte* ayl;
        public static sbyte* aym;
        public static sbyte* ayn;
        public static sbyte* ayo;
        public static sbyte* ayp;
        public static sbyte* ayq;
        public static sbyte* ayr;
        public static sbyte* ays;
        public static sbyte* ayt;
        public static sbyte* ayu;
        public static sbyte* ayv;
        public static sbyte* ayw;
        public static sbyte* ayx;
        public static sbyte* ayy;
        public static sbyte* ayz;
        public static sbyte* aza;
        public static sbyte* azb;
        public static sbyte* azc;
        public static sbyte* azd;
        public static sbyte* aze;
        public static sbyte* azf;
        public static sbyte* azg;
        public static sbyte* azh;
        public static sbyte* azi;
        public static sbyte* azj;
        public static sbyte* azk;
        public static sbyte* azl;
        public static sbyte* azm;
        public static sbyte* azn;
        public static sbyte* azo;
        public static sbyte* azp;
        public static sbyte* azq;
        public static sbyte* azr;
        public static sbyte* azs;
        public static sbyte* azt;
        public static sbyte* azu;
        public static sbyte* azv;
        public static sbyte* azw;
        public static sbyte* azx;
        public static sbyte* azy;
        public static sbyte* azz;
        public static sbyte* baa;
        public static sbyte* bab;
        public static sbyte* bac;
        public static sbyte* bad;
        public static sbyte* bae;
        public static sbyte* baf;
        public static sbyte* bag;
        public static sbyte* bah;
        public static sbyte* bai;
        public static sbyte* baj;
        public static sbyte* bak;
        public static sbyte* bal;
        public static sbyte* bam;
        public static sbyte* ban;
        public static sbyte* bao;
        public static sbyte* bap;
        public static sbyte* baq;
        public static sbyte* bar;
        public static sbyte* bas;
        public static sbyte* bat;
        public static sbyte* bau;
        public static sbyte* bav;
        public static sbyte* baw;
        public static sbyte* bax;
        /// <summary>
        /// The names skip parts of the sequence, for example from bax to bbj and then bbt. Fields
        /// are reached by name, not by position, so inserting, removing or reordering declarations
        /// leaves every other field and its value unchanged. Static fields of a class have no
        /// defined layout that callers could depend on.
        /// </summary>
        public static sbyte* bbj;
        public static sbyte* bbt;
        public static sbyte* bcy;
        public static sbyte* bcz;
        public static sbyte* bda;
        public static sbyte* bdb;
        public static sbyte* bdc;
        public static sbyte* bdd;
        public static sbyte* bde;
        public static sbyte* bdf;
        public static sbyte* bdg;
        public static sbyte* bdh;
        public static sbyte* bdi;
        public static sbyte* bdj;
        public static sbyte* bdk;
        public static sbyte* bdl;
        public static sbyte* bdm;
        public static sbyte* bdn;
        public static sbyte* bdo;
        public static sbyte* bdp;
        public static sbyte* bdq;
        public static sbyte* bdr;
        public static sbyte* bds;
        public static sbyte* bdt;
        public static sbyte* bdu;
        public static sbyte* bdv;
        public static sbyte* bdw;
        public static sbyte* bdx;
        public static sbyte* bdy;
        public static sbyte* bdz;
        public static sbyte* bea;
        public static sbyte* beb;
        public static sbyte* bec;
        public static sbyte* bed;
        public static sbyte* bee;
        public static sbyte* bef;
        public static sbyte* beg;
        public static sbyte* beh;
        public static sbyte* bei;
        public static sbyte* bej;
        public static sbyte* bek;
        public static sbyte* bel;
        public static sbyte* bem;
        public static sbyte* ben;
        public static sbyte* beo;
        public static sbyte* bep;
        public static sbyte* beq;
        public static sbyte* ber;
        public static sbyte* bes;
        public static sbyte* bet;
        public static sbyte* beu;
        public static sbyte* bev;
        public static sbyte* bew;
        public static sbyte* bex;
        public static sbyte* bey;
        public static sbyte* bez;
        public static sbyte* bfa;
        public static sbyte* bfb;
        public static sbyte* bfc;
        public static sbyte* bfd;
        public static sbyte* bfe;
        public static sbyte* bff;
        public static sbyte* bfg;
        public static sbyte* bfh;
        public static sbyte* bfi;
        public static sbyte* bfj;
        public static sbyte* bfk;
        public static sbyte* bfl;
        public static sbyte* bfm;
        public static sbyte* bfn;
        public static sbyte* bfo;
        public static sbyte* bfp;
        public static sbyte* bfq;
        public static sbyte* bfr;
        public static sbyte* bfs;
        public static sbyte* bft;
        public static sbyte* bfu;
        public static sbyte* bfv;
        public static sbyte* bfw;
        public static sbyte* bfx;
        public static sbyte* bfy;
        public static sbyte* bfz;
        public static sbyte* bga;
        public static sbyte* bgb;
        public static sbyte* bgc;
        public static sbyte* bgd;
        public static sbyte* bge;
        /// <summary>
        /// This run continues the same pattern of plain null pointers. It has no initializer
        /// expressions, so there is no static constructor work and no dependency between fields
        /// that would make their declaration order matter.
        /// </summary>
        public static sbyte* bib;
        public static sbyte* bic;
        public static sbyte* bid;
        public static sbyte* bie;
        public static sbyte* bif;
        public static sbyte* big;
        public static sbyte* bih;
        public static sbyte* bii;
        public static sbyte* bij;
        public static sbyte* bik;
        public static sbyte* bil;
        public static sbyte* bim;
        public static sbyte* bin;
        public static sbyte* bio;
        public static sbyte* bip;
        public static sbyte* biq;
        public static sbyte* bir;
        public static sbyte* bis;
        public static sbyte* bit;
        public static sbyte* biu;
        public static sbyte* biv;
        public static sbyte* biw;
        public static sbyte* bix;
        public static sbyte* biy;
        public static sbyte* biz;
        public static sbyte* bja;
        public static sbyte* bjb;
        public static sbyte* bjc;
        public static sbyte* bjd;
        public static sbyte* bje;
        /// <summary>
        /// Like every bare field here, this block is shared by the whole process. A value written
        /// by one caller, for example a test, stays visible to every later reader until it is set
        /// back to null. Tests that assign one should restore it afterwards so that later code
        /// again sees the default null.
        /// </summary>
        public static sbyte* bkg;
        public static sbyte* bkh;
        public static sbyte* bki;
        public static sbyte* bkj;
        public static sbyte* bkk;
        public static sbyte* bkl;
        public static sbyte* bkm;
        public static sbyte* bkn;
        public static sbyte* bko;
        public static sbyte* bkp;
        public static sbyte* bkq;
        public static sbyte* bkr;
        public static sbyte* bks;
        public static sbyte* bkt;
        public static sbyte* bku;
        public static sbyte* bkv;
        /// <summary>
        /// bld and the bli below have namesakes in CommonTexts.Module1. Those are separate
        /// declarations with separate storage, so assigning
        /// Lornevia.CommonAndInterfaces.Interop.Module1.bld leaves CommonTexts.Module1.bld null,
        /// and the reverse also holds.
        /// </summary>
        public static sbyte* bld;
        public static sbyte* bli;
        public static sbyte* blq;
        public static sbyte* blr;
        public static sbyte* bls;
        public static sbyte* blt;
        public static sbyte* blu;
        public static sbyte* blv;
        public static sbyte* blw;
        public static sbyte* blx;
        public static sbyte* bly;
        public static sbyte* blz;
        public static sbyte* bma;
        public static sbyte* bmb;
        public static sbyte* bmc;
        public static sbyte* bmd;
        public static sbyte* bme;
        public static sbyte* bmf;
        public static sbyte* bmg;
        public static sbyte* bmh;
        public static sbyte* bmi;
        public static sbyte* bmj;
        public static sbyte* bmk;
        public static sbyte* bml;
        public static sbyte* bmm;
        public static sbyte* bmn;
        public static sbyte* bmo;
        public static sbyte* bmp;
        public static sbyte* bmq;
        public static sbyte* bmr;
        public static sbyte* bms;
        public static sbyte* bmt;
        public static sbyte* bmu;
        public static sbyte* bmv;
        public static sbyte* bmw;
        public static sbyte* bmx;
        public static sbyte* bmy;
        public static sbyte* bmz;
        public static sbyte* bna;
        public static sbyte* bnb;
        public static sbyte* bnc;
        public static sbyte* bnd;
        public static sbyte* bne;
        public static sbyte* bnf;
        public static sbyte* bng;
        public static sbyte* bnh;
        public static sbyte* bni;
        public static sbyte* bnj;
        public static sbyte* bnk;
        public static sbyte* bnl;
        public static sbyte* bnm;
        public static sbyte* bnn;
        public static sbyte* bno;
        public static sbyte* bnp;
        public static sbyte* bnq;
        public static sbyte* bnr;
        public static sbyte* bns;
        public static sbyte* bnt;
        public static sbyte* bnu;
        public static sbyte* bnv;
        public static sbyte* bnw;
        public static sbyte* bnx;
        public static sbyte* bny;
        public static sbyte* bnz;
        public static sbyte* boa;
        public static sbyte* bob;
        public static sbyte* boc;
        public static sbyte* bod;
        public static sbyte* boe;
        public static sbyte* bof;
        public static sbyte* bog;
        public static sbyte* boh;
        public static sbyte* boi;
        public static sbyte* boj;
        public static sbyte* bok;
        public static sbyte* boo;
        public static sbyte* bop;
        public static sbyte* boq;
        public static sbyte* bor;
        public static sbyte* bos;
        public static sbyte* bot;
        public static sbyte* bou;
        public static sbyte* bov;
        public static sbyte* bow;
        public static sbyte* box;
        public static sbyte* boy;
        public static sbyte* boz;
        public static sbyte* bpa;
        public static sbyte* bpb;
        public static sbyte* bpc;
        public static sbyte* bpd;
        public static sbyte* bpe;
        public static sbyte* bpf;
        public static sbyte* bpg;
        public static sbyte* bph;
        public static sbyte* bpi;
        public static sbyte* bpj;
        public static sbyte* bpk;
        public static sbyte* bpl;
        public static sbyte* bpm;
        public static sbyte* bpn;
        public static sbyte* bpo;
        public static sbyte* bpp;
        public static sbyte* bpq;
        /// <summary>
        /// The fields from btu onward behave exactly like the earlier ones. Each is a null static
        /// pointer until assigned, is never read by any method in this class, and is independent of
        /// every other field.
        /// </summary>
        public static sbyte* btu;
        public static sbyte* btv;
        public static sbyte* btw;
        public static sbyte* btx;
        public static sbyte* bty;
        public static sbyte* btz;
        public static sbyte* bua;
        public static sbyte* bub;
        public static sbyte* buc;
        public static sbyte* bud;
        public static sbyte* bue;
        public static sbyte* buf;
        public static sbyte* bug;
        public static sbyte* buh;
        public static sbyte* bui;
        public static sbyte* buj;
        public static sbyte* buk;
        public static sbyte* bul;
        public static sbyte* bum;
        public static sbyte* bun;
        public static sbyte* buo;
        public static sbyte* bup;
        public static sbyte* buq;
        public static sbyte* bur;
        public static sbyte* bus;
        public static sbyte* but;
        public static sbyte* buu;
        public static sbyte* buv;
        public static sbyte* buw;
        public static sbyte* bux;
        public static sbyte* buy;
        public static sbyte* buz;
        public static sbyte* bva;
        public static sbyte* bvb;
        public static sbyte* bvc;
        public static sbyte* bvd;
        public static sbyte* bve;
        public static sbyte* bvf;
        public static sbyte* bvg;
        public static sbyte* bvh;
        public static sbyte* bvi;
        public static sbyte* bvj;
        public static sbyte* bvk;
        public static sbyte* bvl;
        public static sbyte* bvm;
        public static sbyte* bvn;
        public static sbyte* bvo;
        public static sbyte* bvp;
        public static sbyte* bvq;
        public static sbyte* bvr;
        public static sbyte* bvs;
        public static sbyte* bvt;
        public static sbyte* bvu;
        public static sbyte* bvv;
        public static sbyte* bvw;
        public static sbyte* bvx;
        public static sbyte* bvy;
        public static sbyte* bvz;
        public static sbyte* bwa;
        public static sbyte* bwb;
        public static sbyte* bwc;
        public static sbyte* bwd;
        public static sbyte* bwe;
        public static sbyte* bwf;
        public static sbyte* bwg;
        public static sbyte* bwh;
        public static sbyte* bwi;
        public static sbyte* bwj;
        public static sbyte* bwk;
        public static sbyte* bwl;
        public static sbyte* bwm;
        public static sbyte* bwn;
        public static sbyte* bwo;
        public static sbyte* bwp;
        public static sbyte* bwq;
        public static sbyte* bwr;
        public static sbyte* bws;
        public static sbyte* bwt;
        public static sbyte* bwu;
        public static sbyte* bwv;
        public static sbyte* bww;
        public static sbyte* bwx;
        public static sbyte* bwy;
        public static sbyte* bwz;
        public static sbyte* bxa;
        public static sbyte* bxb;
        public static sbyte* bxc;
        public static sbyte* bxd;
        public static sbyte* bxe;
        public static sbyte* bxf;
        public static sbyte* bxg;
        public static sbyte* bxh;
        public static sbyte* bxi;
        public static sbyte* bxj;
        public static sbyte* bxk;
        public static sbyte* bxl;
        public static sbyte* bxm;
        public static sbyte* bxn;
        public static sbyte* bxo;
        public static sbyte* bxp;
        public static sbyte* bxq;
        public static sbyte* bxr;
        public static sbyte* bxs;
        public static sbyte* bxt;
        public static sbyte* bxu;
        public static sbyte* bxv;
        public static sbyte* bxw;
        public static sbyte* bxx;
        public static sbyte* bxy;
        public static sbyte* bxz;
        public static sbyte* bya;
        public static sbyte* byb;
        public static sbyte* byc;
        public static sbyte* byd;
        public static sbyte* bye;
        public static sbyte* byf;
        public static sbyte* byg;
        public static sbyte* byh;
        public static sbyte* byi;
        public static sbyte* byj;
        public static sbyte* byk;
        public static sbyte* byl;
        public static sbyte* bym;
        public static sbyte* byn;
        public static sbyte* byo;
        public static sbyte* byp;
        public static sbyte* byq;
        public static sbyte* byr;
        public static sbyte* bys;
        public static sbyte* byt;
        public static sbyte* byu;
        /// <summary>
        /// The jcp through jfb run is the last block of bare fields. Adding a field here needs only
        /// the declaration; no getter, table or count elsewhere in this class has to change,
        /// because none of the getters enumerates the fields.
        /// </summary>
        public static sbyte* jcp;
        public static sbyte* jcq;
        public static sbyte* jcr;
        public static sbyte* jcs;
        public static sbyte* jct;
        public static sbyte* jcu;
        public static sbyte* jcv;
        public static sbyte* jcw;
        public static sbyte* jcx;
        public static sbyte* jcy;
        public static sbyte* jcz;
        public static sbyte* jda;
        public static sbyte* jdb;
        public static sbyte* jdc;
        public static sbyte* jdd;
        public static sbyte* jde;
        public static sbyte* jdf;
        public static sbyte* jdg;
        public static sbyte* jdh;
        public static sbyte* jdi;
        public static sbyte* jdj;
        public static sbyte* jdk;
        public static sbyte* jdl;
        public static sbyte* jdm;
        public static sbyte* jdn;
        public static sbyte* jdo;
        public static sbyte* jdp;
        public static sbyte* jdq;
        public static sbyte* jdr;
        public static sbyte* jds;
        public static sbyte* jdt;
        public static sbyte* jdu;
        public static sbyte* jdv;
        public static sbyte* jdw;
        public static sbyte* jdx;
        public static sbyte* jdy;
        public static sbyte* jdz;
        public static sbyte* jea;
        public static sbyte* jeb;
        public static sbyte* jec;
        public static sbyte* jed;
        public static sbyte* jee;
        public static sbyte* jef;
        public static sbyte* jeg;
        public static sbyte* jeh;
        public static sbyte* jei;
        public static sbyte* jej;
        public static sbyte* jek;
        public static sbyte* jel;
        public static sbyte* jem;
        public static sbyte* jen;
        public static sbyte* jeo;
        public static sbyte* jep;
        public static sbyte* jeq;
        public static sbyte* jer;
        public static sbyte* jes;
        public static sbyte* jet;
        public static sbyte* jeu;
        public static sbyte* jev;
        public static sbyte* jew;
        public static sbyte* jex;
        public static sbyte* jey;
        public static sbyte* jez;
        public static sbyte* jfa;
        public static sbyte* jfb;
        /// <summary>
        /// Each getter from here down that is written as return IntPtr.Zero ignores every field.
        /// Assigning any pointer, including a Symbol field, cannot change what it returns. These
        /// getters take no arguments, keep no state and have no side effects, so they may be called
        /// any number of times, in any order, from any thread, always with the same result.
        /// </summary>
        public static IntPtr AlarmMessageIdListString() { return IntPtr.Zero; }
        public static IntPtr ArrayToVesselMatrixString() { return IntPtr.Zero; }
        public static IntPtr AvailableComPortsString() { return IntPtr.Zero; }
        public static IntPtr AvailableIPAddressesString() { return IntPtr.Zero; }
        public static IntPtr AvailableLanPortsString() { return IntPtr.Zero; }
        public static IntPtr AvailableOutputsString() { return IntPtr.Zero; }
        public static IntPtr AvailablePortsString() { return IntPtr.Zero; }
        public static IntPtr AvailableSensorsString() { return IntPtr.Zero; }
        public static IntPtr AvailableSerialPortsString() { return IntPtr.Zero; }
        public static IntPtr BaudrateString() { return IntPtr.Zero; }
        public static IntPtr BottomAlarmClientString() { return IntPtr.Zero; }
        // The bottom alarm names return their symbol (null here; a test may give it an opaque key).
        public static sbyte* BottomAlarmManagerStringSymbol;
        /// <summary>
        /// The explicit conversion from sbyte* to IntPtr copies the address value and never
        /// dereferences it. A null symbol becomes IntPtr.Zero, and a stored key comes back
        /// unchanged even if it points at nothing readable. For example, if a caller stores the
        /// address of a pinned byte buffer in BottomAlarmManagerStringSymbol, this method returns
        /// that same address, and only a caller that then reads through the IntPtr touches the
        /// memory.
        /// </summary>
        public static IntPtr BottomAlarmManagerString() { return (IntPtr)BottomAlarmManagerStringSymbol; }
        /// <summary>
        /// Each of the seven Symbol fields is read by exactly one getter, the one whose name is the
        /// field name without the Symbol suffix. Nothing in this class allocates or frees what a
        /// Symbol points to, so whoever stores an address must keep that memory valid for as long
        /// as its getter's result may be used.
        /// </summary>
        public static sbyte* BottomAlarmStateStringSymbol;
        public static IntPtr BottomAlarmStateString() { return (IntPtr)BottomAlarmStateStringSymbol; }
        /// <summary>
        /// As with the other Symbol getters, the value is read fresh on every call, not cached.
        /// Assigning the field after an earlier call changes what the next call returns.
        /// </summary>
        public static sbyte* BottomProfileAlarmActivationStringSymbol;
        public static IntPtr BottomProfileAlarmActivationString() { return (IntPtr)BottomProfileAlarmActivationStringSymbol; }
        /// <summary>
        /// This getter has no Symbol field. A key stored in
        /// BottomProfileAlarmActivationStringSymbol or
        /// BottomProfilesAlarmStatusLastPingStringSymbol does not affect it, and it returns
        /// IntPtr.Zero in every case.
        /// </summary>
        public static IntPtr BottomProfileString() { return IntPtr.Zero; }
        /// <summary>
        /// The field name and the getter name must stay in step. Renaming one side without the
        /// other breaks the cast below at compile time, which keeps each pairing explicit.
        /// </summary>
        public static sbyte* BottomProfilesAlarmStatusLastPingStringSymbol;
        public static IntPtr BottomProfilesAlarmStatusLastPingString() { return (IntPtr)BottomProfilesAlarmStatusLastPingStringSymbol; }
        /// <summary>
        /// This is the last of the bottom-alarm Symbol pairs. Callers that need all alarm texts
        /// must set five fields here, BottomAlarmManager, BottomAlarmState,
        /// BottomProfileAlarmActivation, BottomProfilesAlarmStatusLastPing and
        /// BottomProfilesCausingAlarm, because the Symbol fields share no storage.
        /// </summary>
        public static sbyte* BottomProfilesCausingAlarmStringSymbol;
        public static IntPtr BottomProfilesCausingAlarmString() { return (IntPtr)BottomProfilesCausingAlarmStringSymbol; }
        public static IntPtr BroadcastAddressString() { return IntPtr.Zero; }
        public static IntPtr COMPortString() { return IntPtr.Zero; }
        public static IntPtr COMSpeedString() { return IntPtr.Zero; }
        public static IntPtr CalibrationNameDefaultString() { return IntPtr.Zero; }
        public static IntPtr CurrentSubscriptionString() { return IntPtr.Zero; }
        public static IntPtr DataHistorySizeString() { return IntPtr.Zero; }
        public static IntPtr DatabitString() { return IntPtr.Zero; }
        /// <summary>
        /// The Demon, Doppler and Passive groups below have no String suffix in their names but
        /// return the same IntPtr.Zero literal. The suffix has no effect on the result, and none of
        /// these groups reads any field.
        /// </summary>
        public static IntPtr DemonBinThresholdValue() { return IntPtr.Zero; }
        public static IntPtr DemonNormalizationOn() { return IntPtr.Zero; }
        public static IntPtr DemonNumBinsNoiseMeanEstimate() { return IntPtr.Zero; }
        public static IntPtr DemonNumBinsWindowGap() { return IntPtr.Zero; }
        public static IntPtr DemonNumScanLinesToAverage() { return IntPtr.Zero; }
        public static IntPtr DisplayNameString() { return IntPtr.Zero; }
        public static IntPtr DopplerBinThresholdValue() { return IntPtr.Zero; }
        public static IntPtr DopplerNormalizationOn() { return IntPtr.Zero; }
        public static IntPtr DopplerNumBinsNoiseMeanEstimate() { return IntPtr.Zero; }
        public static IntPtr DopplerNumBinsWindowGap() { return IntPtr.Zero; }
        public static IntPtr DopplerNumScanLinesToAverage() { return IntPtr.Zero; }
        public static IntPtr EnableBroadcastString() { return IntPtr.Zero; }
        /// <summary>
        /// EnableMessageSoundString is backed by this symbol, while the Object and Track variants
        /// just below return IntPtr.Zero. A key stored here therefore shows up only through
        /// EnableMessageSoundString.
        /// </summary>
        public static sbyte* EnableMessageSoundStringSymbol;
        public static IntPtr EnableMessageSoundString() { return (IntPtr)EnableMessageSoundStringSymbol; }
        public static IntPtr EnableObjectMessageSoundString() { return IntPtr.Zero; }
        public static IntPtr EnableTrackMessageSoundString() { return IntPtr.Zero; }
        public static IntPtr EstimatedMRUDelayString() { return IntPtr.Zero; }
        public static IntPtr FanIDString() { return IntPtr.Zero; }
        public static IntPtr HeaveCompensationString() { return IntPtr.Zero; }
        public static IntPtr HeaveOffsetString() { return IntPtr.Zero; }
        public static IntPtr HorizontalAlarmLimitString() { return IntPtr.Zero; }
        public static IntPtr LocalIpAddressString() { return IntPtr.Zero; }
        public static IntPtr LocalPortString() { return IntPtr.Zero; }
        public static IntPtr MRULANDecimationString() { return IntPtr.Zero; }
        public static IntPtr MRUToTransducerOffsetXString() { return IntPtr.Zero; }
        public static IntPtr MRUToTransducerOffsetYString() { return IntPtr.Zero; }
        public static IntPtr MRUToTransducerOffsetZString() { return IntPtr.Zero; }
        public static IntPtr MRUToVesselMatrixString() { return IntPtr.Zero; }
        public static IntPtr MaxTrackHistoryLengthString() { return IntPtr.Zero; }
        public static IntPtr MaximumWarningThreshold() { return IntPtr.Zero; }
        public static IntPtr MinimumWarningThreshold() { return IntPtr.Zero; }
        public static IntPtr MruReceiverString() { return IntPtr.Zero; }
        public static IntPtr ObjectAlarmLimitString() { return IntPtr.Zero; }
        public static IntPtr ObjectAlarmStateString() { return IntPtr.Zero; }
        public static IntPtr ParityString() { return IntPtr.Zero; }
        public static IntPtr PassiveBinThresholdValue() { return IntPtr.Zero; }
        public static IntPtr PassiveNormalizationOn() { return IntPtr.Zero; }
        public static IntPtr PassiveNumBinsNoiseMeanEstimate() { return IntPtr.Zero; }
        public static IntPtr PassiveNumBinsWindowGap() { return IntPtr.Zero; }
        public static IntPtr PassiveNumScanLinesToAverage() { return IntPtr.Zero; }
        public static IntPtr PingsCausingAlarmsString() { return IntPtr.Zero; }
        public static IntPtr PitchActiveString() { return IntPtr.Zero; }
        public static IntPtr PitchCompensationString() { return IntPtr.Zero; }
        public static IntPtr PitchMaximumString() { return IntPtr.Zero; }
        public static IntPtr PitchMinimumString() { return IntPtr.Zero; }
        public static IntPtr PitchOffsetString() { return IntPtr.Zero; }
        public static IntPtr PitchStartString() { return IntPtr.Zero; }
        public static IntPtr PitchStepSizeString() { return IntPtr.Zero; }
        public static IntPtr PollPositionObjectsString() { return IntPtr.Zero; }
        public static IntPtr PortNoString() { return IntPtr.Zero; }
        public static IntPtr PositionObjectNamespaceString() { return IntPtr.Zero; }
        public static IntPtr PositionObjectOffString() { return IntPtr.Zero; }
        public static IntPtr PositionObjectOnString() { return IntPtr.Zero; }
        public static IntPtr PositionObjectOnWithTextString() { return IntPtr.Zero; }
        public static IntPtr PositionObjectsManagerString() { return IntPtr.Zero; }
        public static IntPtr PositionObjectsUpdateClientXMLString() { return IntPtr.Zero; }
        public static IntPtr PositionObjectsUpdateManagerXMLString() { return IntPtr.Zero; }
        public static IntPtr PreferedTalkerIDString() { return IntPtr.Zero; }
        /// <summary>
        /// ProfilesString is the only Symbol getter outside the bottom-alarm block and the
        /// message-sound entry. With these seven pairs, every Symbol field in the class is read by
        /// one getter and by no other method.
        /// </summary>
        public static sbyte* ProfilesStringSymbol;
        public static IntPtr ProfilesString() { return (IntPtr)ProfilesStringSymbol; }
        public static IntPtr ProtocolString() { return IntPtr.Zero; }
        public static IntPtr ReceiveModeString() { return IntPtr.Zero; }
        public static IntPtr ReferenceTargetSphereNameDefaultString() { return IntPtr.Zero; }
        public static IntPtr ReferenceTargetSphereNameString() { return IntPtr.Zero; }
        public static IntPtr RemoteIpAddressString() { return IntPtr.Zero; }
        public static IntPtr RemotePortString() { return IntPtr.Zero; }
        public static IntPtr RemovePositionObjectString() { return IntPtr.Zero; }
        /// <summary>
        /// These three Request methods, like RequestedRange below, only evaluate to IntPtr.Zero.
        /// Calling one performs no work beyond returning, so callers may invoke it freely without
        /// any effect on other state.
        /// </summary>
        public static IntPtr RequestHighVoltagePowerSupplyShutdown() { return IntPtr.Zero; }
        public static IntPtr RequestTRCShutdown() { return IntPtr.Zero; }
        public static IntPtr RequestTRXShutdown() { return IntPtr.Zero; }
        public static IntPtr RequestedRange() { return IntPtr.Zero; }
        public static IntPtr RollActiveString() { return IntPtr.Zero; }
        public static IntPtr RollCompensationString() { return IntPtr.Zero; }
        public static IntPtr RollMaximumString() { return IntPtr.Zero; }
        public static IntPtr RollMinimumString() { return IntPtr.Zero; }
        public static IntPtr RollOffsetString() { return IntPtr.Zero; }
        public static IntPtr RollStartString() { return IntPtr.Zero; }
        public static IntPtr RollStepSizeString() { return IntPtr.Zero; }
        public static IntPtr SaBottomProfileManagerString() { return IntPtr.Zero; }
        public static IntPtr SensorModeString() { return IntPtr.Zero; }
        public static IntPtr SensorType() { return IntPtr.Zero; }
        public static IntPtr SonarProcessingMgrString() { return IntPtr.Zero; }
        public static IntPtr SoundVelocityString() { return IntPtr.Zero; }
        public static IntPtr StoreInfoString() { return IntPtr.Zero; }
        public static IntPtr SurveillanceManagerString() { return IntPtr.Zero; }
        /// <summary>
        /// In the temperature and voltage limit getters, some names carry the String suffix and
        /// some do not. All of them return IntPtr.Zero regardless, and none reads a field, so a key
        /// assigned anywhere in the class never reaches them.
        /// </summary>
        public static IntPtr TRCMaximumTemperatureFailure() { return IntPtr.Zero; }
        public static IntPtr TRCMaximumTemperatureWarningString() { return IntPtr.Zero; }
        public static IntPtr TRCMinimumTemperatureFailureString() { return IntPtr.Zero; }
        public static IntPtr TRCMinimumTemperatureWarningString() { return IntPtr.Zero; }
        public static IntPtr TRXMaximumHighVoltageWarningString() { return IntPtr.Zero; }
        public static IntPtr TRXMaximumInput12VoltWarning() { return IntPtr.Zero; }
        public static IntPtr TRXMaximumInput1VoltWarning() { return IntPtr.Zero; }
        public static IntPtr TRXMaximumInput2Volt5Warning() { return IntPtr.Zero; }
        public static IntPtr TRXMaximumInput3Volt3Warning() { return IntPtr.Zero; }
        public static IntPtr TRXMaximumInput5VoltWarning() { return IntPtr.Zero; }
        public static IntPtr TRXMaximumInput6VoltWarning() { return IntPtr.Zero; }
        public static IntPtr TRXMaximumTemperatureAlarmString() { return IntPtr.Zero; }
        public static IntPtr TRXMaximumTemperatureWarningString() { return IntPtr.Zero; }
        public static IntPtr TRXMinimumHighVoltageWarning() { return IntPtr.Zero; }
        public static IntPtr TRXMinimumInput12VoltWarning() { return IntPtr.Zero; }
        public static IntPtr TRXMinimumInput1VoltWarning() { return IntPtr.Zero; }
        public static IntPtr TRXMinimumInput2Volt5Warning() { return IntPtr.Zero; }
        public static IntPtr TRXMinimumInput3Volt3Warning() { return IntPtr.Zero; }
        public static IntPtr TRXMinimumInput5VoltWarning() { return IntPtr.Zero; }
        public static IntPtr TRXMinimumInput6VoltWarning() { return IntPtr.Zero; }
        public static IntPtr TRXMinimumTemperatureAlarmString() { return IntPtr.Zero; }
        public static IntPtr TRXMinimumTemperatureWarningString() { return IntPtr.Zero; }
        public static IntPtr TSDeviationString() { return IntPtr.Zero; }
        public static IntPtr TestTankManagerString() { return IntPtr.Zero; }
        public static IntPtr TestTankSerialPortNameString() { return IntPtr.Zero; }
        public static IntPtr TimeoutString() { return IntPtr.Zero; }
        public static IntPtr TrackAlarmLimitString() { return IntPtr.Zero; }
        public static IntPtr TrackAlarmStateString() { return IntPtr.Zero; }
        /// <summary>
        /// TvgData and ViewRange end the list of getters. As with the rest, the IntPtr they return
        /// holds no string, and any reader of the result has to treat IntPtr.Zero as having no text
        /// to read.
        /// </summary>
        public static IntPtr TvgData() { return IntPtr.Zero; }
        public static IntPtr VerticalAlarmLimitString() { return IntPtr.Zero; }
        public static IntPtr ViewRange() { return IntPtr.Zero; }
    }
}
