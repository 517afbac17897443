/*
 * List processor that, for events from client sources, logs each client's version whenever a Login
 * event arrives. Init takes the tracer named by the XML init element from the shared config
 * dictionary and clones it under this class's name. Process always returns true, even after an
 * error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Trace;
using Caltavex.Common.Events;
using Caltavex.Common.Domain;

namespace Caltavex.Backend.Server.Events {
  public class SecretUpdater : Caltavex.Utils.Collections.IListProcessor {
    #region attributes

    /// <summary>
    /// Member names become XML attribute names through ToString. Init reads only the tracer
    /// attribute.
    /// </summary>
    public enum SecretUpdaterInitAttributes {
      tracer = 0,
      secretManager,
    }

    #endregion
    #region Fields
    private Tracer tracer_;
    #endregion

    #region IListProcessor Members

    public void Init( XmlElement initElement, IDictionary<string, object> config ) {
      string tracerName = Caltavex.Utils.Xml.XmlUtils.GetAttributeValue( initElement,
        SecretUpdaterInitAttributes.tracer.ToString(), true );
      Caltavex.Utils.Trace.Tracer tracer = ( Tracer )config[ tracerName ];
      // Logs go to a clone of the configured tracer named after this class.
      tracer_ = tracer.Clone( typeof( SecretUpdater ).Name );
    }

    public bool Process( IList events, object info ) {
      try {
        EventProcessingContext procCtx = ( EventProcessingContext )info;
        Caltavex.Common.Events.ClientEventSource clientSource = procCtx.Source as ClientEventSource;
        // Event lists from sources that are not ClientEventSource are skipped but still report
        // success.
        if( clientSource == null )
          return true;
        
        foreach( Event evt in events ) {
          switch ( evt.Id ) {
            case Event.Ids.Login: {
              Version ver = CreateClientVersion_( clientSource );
              tracer_.Info( "Client {1} version is {0}", ver, clientSource.HostName );
              break;
            }
          }
        }
      }
      catch ( Exception e ) {
        // Any failure, including a bad context cast or an unparsable version, is logged and the
        // method still returns true.
        tracer_.Error( e );
      }
      return true;
    }

    private static Version CreateClientVersion_( ClientEventSource clientSource ) {
      int build;
      // With ClientVersion "5.2" and build "117" this gives 5.2.117.0. A non-numeric build falls
      // back to parsing ClientVersion alone, giving 5.2.
      if ( Int32.TryParse( clientSource.ClientBuildNumber, out build ) )
        return new Version( string.Format( "{0}.{1}.0", clientSource.ClientVersion, build ) );
      else
        return new Version( clientSource.ClientVersion );
    }

    #endregion
  }
}
