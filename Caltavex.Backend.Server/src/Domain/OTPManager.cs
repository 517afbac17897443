/*
 * Produces one-time password hashes from a seed and a counting-down sequence length. InitOTP
 * creates a fresh generator for each time period, takes the first hash from each, and stores the
 * seeds, start date and indices through the data source under a per-client lock. GetNextOTP
 * rebuilds one period's generator from stored data under the same lock, takes the next hash and
 * writes the shortened length back. A length that reaches zero or below ends the sequence and has
 * to be reinitialized.
 */
using System;
using Caltavex.Utils.Trace;
using Caltavex.Common.Domain;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.DB;
using Caltavex.Utils.Crypto;
using Caltavex.Common.Policy;
using Caltavex.Utils.Xml;
namespace Caltavex.Backend.Server.Domain
{
    public class OTPSequenceGenerator
    {
        private int _sequenceLength = 0;
        private byte[] _seed;
        DateTime _initDate;

        /// <summary>
        /// Leaves the seed null and the length 0, so GetNext returns false until ReInit is called.
        /// </summary>
        public OTPSequenceGenerator()
        {
        }

        /// <summary>
        /// Takes the stored seed in Base64; a null seed makes Convert.FromBase64String throw
        /// ArgumentNullException, which the manager reports as an invalid client ID.
        /// </summary>
        public OTPSequenceGenerator(int sequenceLength, string seed, DateTime initDate)
        {
            _sequenceLength = sequenceLength;
            _seed = Convert.FromBase64String(seed);
            _initDate = initDate;
        }

        /// <summary>
        /// Starts a full-length sequence with a new random seed; the returned start time is what
        /// InitOTP stores.
        /// </summary>
        public DateTime ReInit()
        {
            _seed = CryptoUtils.GetRandomOTPSeed();
            _sequenceLength = OTPSequenceGenerator.DefaultSequenceLength;
            _initDate = DateTime.Now;
            return _initDate;
        }

        /// <summary>
        /// Shortens the stored length first and hashes the seed at the new length, so each call
        /// yields the previous position. Returns false with an empty array once the length is 0 or
        /// below.
        /// </summary>
        public bool GetNext(int expirationDurationInDays, out byte[] pwd)
        {
            pwd = new byte[0];
            bool isSet = false;

            _CalcSequenceLength(expirationDurationInDays);
            if (_sequenceLength > 0)
            {
                pwd = CryptoUtils.GetHashedOTP(_seed, _sequenceLength);
                isSet = true;                
            }

            return isSet;
        }

        private int _CalcSequenceLength(int expirationDurationInDays)
        {
            TimeSpan span;

            // The days are counted from the start of the sequence (500 long), so they are taken
            // off once and not again on each call. Example: started 10 days ago, expiration 0
            // days gives span.Days = 10, so the length becomes at most 500 - 10 - 1 = 489; each
            // call also takes at least one off the stored length.
            span = DateTime.Now.AddDays(expirationDurationInDays).Subtract(_initDate);
            int seqLen = Math.Min(_sequenceLength, DefaultSequenceLength - span.Days);
            // The shortened length is kept even when it is 0 or negative, so later calls keep
            // returning false.
            _sequenceLength = seqLen = seqLen - 1; // Using "seqLen - 1" since reaching the range values of seqLen imply not to allow this grant type

            return seqLen;
        }

        public int SequenceLength
        {
            get { return _sequenceLength; }
        }

        /// <summary>
        /// Null when no seed was set; otherwise the same Base64 form the constructor accepts.
        /// </summary>
        public string Seed
        {
            get
            {
                string seed = null;
                if (_seed != null)
                {
                    seed = Convert.ToBase64String(_seed);
                }
                return seed;
            }
        }

        public DateTime initDate
        {
            get{ return _initDate;}
        }

        static public int DefaultSequenceLength
        {
            get { return 500; }
        }

        /// <summary>
        /// Returned unchanged to the caller of InitOTP; it plays no part in the arithmetic here.
        /// </summary>
        static public int DefaultSequenceReInit
        {
            get { return 400; }
        }


    }

    public class OTPManager : IOTPManager, IDisposable
    {
        Tracer           _tracer;
        IDomainManagerDataSource _dataSource;
        
        /// <summary>
        /// The manager takes ownership of dataSource: Dispose below disposes it.
        /// </summary>
        public OTPManager(Tracer tracer, IDomainManagerDataSource dataSource)
        {
            _tracer = tracer;
            _dataSource = dataSource;
        }

        #region IOTPManager Members

        /// <summary>
        /// Each generator starts at 500 and, with expiration 0 and no days elapsed, its first call
        /// gives length 499 and index 499. The start date stored is the one from the last
        /// generator's ReInit in the loop.
        /// </summary>
        public void InitOTP(string clientId, out byte[] period1PwdHash, out byte[] period2PwdHash,
                            out byte[] period3PwdHash, out byte[] period4PwdHash, out byte[] period5PwdHash,
                            out int sequenceLength, out int reInit)
        {
            _tracer.Debug(">>> Init OTP for {0}", clientId);
            try
            {
                OTPSequenceGenerator[] Generators = new OTPSequenceGenerator[(int)OTPTimePeriods.OTPTIMEPERIOD_COUNT];
                int[] SequenceIndex = new int[(int)OTPTimePeriods.OTPTIMEPERIOD_COUNT];
                byte[][] pwd = new byte[(int)OTPTimePeriods.OTPTIMEPERIOD_COUNT][];
                DateTime reInitDate = DateTime.Now;

                for (int i = 0; i < Generators.Length; i++)
                {
                    Generators[i] = new OTPSequenceGenerator();
                    reInitDate = Generators[i].ReInit();
                    _GetNextOTP(Generators[i], 0, out pwd[i], out SequenceIndex[i]);
                }                
                period1PwdHash = pwd[(int)OTPTimePeriods.Period1];
                period2PwdHash = pwd[(int)OTPTimePeriods.Period2];
                period3PwdHash = pwd[(int)OTPTimePeriods.Period3];
                period4PwdHash = pwd[(int)OTPTimePeriods.Period4];
                period5PwdHash = pwd[(int)OTPTimePeriods.Period5];

                string[] seeds = new string[(int)OTPTimePeriods.OTPTIMEPERIOD_COUNT];
                for (int i = 0; i < (int)OTPTimePeriods.OTPTIMEPERIOD_COUNT; i++)
                {
                    seeds[i] = Generators[i].Seed;
                }

                // 500 - 1 = 499, the same value each generator holds after its first GetNext.
                sequenceLength = OTPSequenceGenerator.DefaultSequenceLength - 1;
                reInit = OTPSequenceGenerator.DefaultSequenceReInit;

                // The data write happens under the client lock, which is disposed before any catch
                // below runs.
                using (ILock otpLock = _dataSource.GetOTPLock(clientId, 10))
                {
                    _dataSource.SetOTPData(clientId, reInitDate, SequenceIndex, seeds, otpLock);
                }
            }
            catch (ArgumentException e)
            {
                _tracer.Error(e, "InitOTP failed since client ID '{0}' is invalid", clientId);
                throw new SOperationAbortedException(e, Errors.ADM_DB_SqlError);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                _tracer.Error(e, "InitOTP failed");
                throw SOperationAbortedException.FromException(e, Errors.ADM_SP_General_Error);
            }
        }

        public void GetNextOTP(string clientId, string note, OTPTimePeriods timePeriodIndex, int expirationDurationInDays, out byte[] pwdHash, 
                            out int sequenceIndex)
        {
            _tracer.Debug(">>> Get Next OTP for {0}", clientId);
            try
            {

                using (ILock otpLock = _dataSource.GetOTPLock(clientId, 10))
                {
                    int sequenceLength;
                    string seed;
                    DateTime initDate;

                    // Reads one period's stored length, seed and start date; the generator is
                    // rebuilt from them for this call only.
                    _dataSource.GetOTPData(clientId, (int)timePeriodIndex, out sequenceLength, out seed, out initDate, otpLock);
                    OTPSequenceGenerator generator = new OTPSequenceGenerator(sequenceLength, seed, initDate);
                    _GetNextOTP(generator, expirationDurationInDays, out pwdHash, out sequenceIndex);

                    // Written back only on success; when the sequence has ended an exception skips
                    // this, and the stored length stays as it was.
                    _dataSource.UpdateOTPData(clientId, (int)timePeriodIndex, generator.SequenceLength, generator.Seed, note, otpLock);
                    _tracer.Debug("<<< Get Next OTP for {0}", clientId);
                }
            }
            catch (ArgumentException e)
            {
                _tracer.Error(e, "GetNextOTP failed since client ID '{0}' is invalid", clientId);
                throw new SOperationAbortedException(e, Errors.ADM_DB_SqlError);
            }
            catch (InvalidOperationException e)
            {
                _tracer.Error(e, "The sequence is empty. must reinit");
                throw new SOperationAbortedException(e, Errors.ADM_OTP_Sequence_End);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                _tracer.Error(e, "GetNextOTP failed");
                throw SOperationAbortedException.FromException(e, Errors.ADM_SP_General_Error);
            }
        }
        #endregion

        #region Dispose

        public void Dispose()
        {
            _dataSource.Dispose();
        }

        #endregion

        #region Private methods
        private static void _GetNextOTP(OTPSequenceGenerator generator, int expirationDurationInDays, out byte[] pwdHash, 
                                        out int sequenceIndex)
        {
            // Taken before GetNext shortens the length. Example: stored 499 gives index 498, and
            // with no days elapsed GetNext hashes at 498 too.
            sequenceIndex = generator.SequenceLength - 1;
            if (!generator.GetNext(expirationDurationInDays, out pwdHash))
            {
                throw new InvalidOperationException("The sequence is empty. must reinit");
            }
        }
        #endregion
    }
}
