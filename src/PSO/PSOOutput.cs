/*
 * Draws a debug text overlay with one row per CPU enemy. The singleton is created eagerly, which
 * builds a GameObject with a GUILayer. InitWith must run before Log, because it adds the overlay
 * camera and the text array that Log indexes. Log writes one AI's settings, rocket counts, health,
 * tech levels and aggression into that AI's row, or a dead line once its total health is zero or
 * less.
 */
using UnityEngine;
using System;
using AI;

namespace PSO {
	public class PSOOutput {
		public const bool RUNNING = false;
		private const bool STANDALONE = false;

		/// <summary>
		/// The static initializer runs the constructor the first time the class is used, so
		/// decisionMap holds whatever DecisionMap.Instance returned at that moment.
		/// </summary>
		private static PSOOutput _instance = new PSOOutput();
		private Font				font;
		private DecisionMap			decisionMap;

		public	GUIText[]			d;

		private GameObject			psoOutput;

		private PSOOutput() {
			decisionMap				= DecisionMap.Instance;
			psoOutput				= new GameObject( "psoOutput" );
			psoOutput.AddComponent<GUILayer>();
		}

		public void InitWith( int numOfCPUEnemies ) {
			// Clearing only depth draws this camera over the main view, and the one-unit clip
			// range from 1000000 to 1000001 leaves almost no depth for scene geometry while the
			// GUILayer still draws the texts.
			psoOutput.AddComponent<Camera>();
			psoOutput.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
			psoOutput.GetComponent<Camera>().nearClipPlane = 1000000;
			psoOutput.GetComponent<Camera>().farClipPlane = 1000001;

			d					= new GUIText[numOfCPUEnemies];
			
			for ( int i = 0; i < numOfCPUEnemies; i++ ) {
				GameObject GUICaptionTextGO = new GameObject( "GUIText " + i );
				GUICaptionTextGO.transform.parent = psoOutput.transform;
				
				d[i]						= GUICaptionTextGO.AddComponent<GUIText>();
				d[i].text					= "d " + i;
				d[i].fontSize				= 11;
				// GUIText positions are in viewport units, so rows start at y 0.95 and step down
				// by 0.05; row 2 sits at 0.85, and x stays at 0.025.
				d[i].transform.position		= new Vector3( 0.025f, ( 0.95f - ( 0.05f * i ) ), 20.0f );
			}
		}


		public void Log( Subcommandante sc, double invocationTime ) {
			// The row index is sc.index - 1, so indices must run from 1 to the count given to
			// InitWith; any other index throws IndexOutOfRangeException.
			DecisionMapEntry OutDME	= decisionMap.GetDMEFromAI( sc );

			if( OutDME.HealthTotal > 0 ) {
				// The leading number is the alliance's enum value, and placeholder {20} is the
				// first three letters of its name; Substring throws if that name is shorter than
				// three characters.
				d[ sc.index - 1 ].text	= String.Format(	"{0:00} {20}: "
														+	"A:{1:0.0} "
														+	"A:{2:0.0} "
														+	"E:{3:0.0} "
														+	"R:{4:0.0} "
														+	"D:{5:0.0} "
														+	"/N:{6:00} "			// Nations
														+	"R:{7:00}|{8:00}|{9:00} "	// Rockets
														+	"H:{10:000}/{11:00.0} "		// Health
														+	"TT:{12}/{13}/{14}/{15} "
														+	"AG:{16:0.00}/{17} "		// Agression Factor
														+	"{18} {19}",
														( int )sc.AssignedAllianceName,
														sc.SettingsFromAI.ArmCurrent,
														sc.SettingsFromAI.AttackCurrent,
														sc.SettingsFromAI.ExpansionCurrent,
														sc.SettingsFromAI.ResearchCurrent,
														sc.SettingsFromAI.DisarmCurrent,
														OutDME.NumNations, 
														OutDME.NumRocketsOfType[0], OutDME.NumRocketsOfType[1], OutDME.NumRocketsOfType[2], 
														OutDME.HealthTotal, OutDME.HealthAverage,
														sc.TechTree.GetLevel( TechTree.Branches.MISSILE ),
														sc.TechTree.GetLevel( TechTree.Branches.NATION ),
														sc.TechTree.GetLevel( TechTree.Branches.RECON ),
														sc.TechTree.GetLevel( TechTree.Branches.EFFICIENCY ),
														OutDME.AgressionFactor, OutDME.AttacksOverall,
														sc.CommandMode, sc.IsAttacking,
														sc.AssignedAllianceName.ToString().Substring( 0, 3 ) );
				// Blanked after each logged row, so an attack marker shows only until this AI's
				// next Log.
				sc.IsAttacking			= " ";
			
			} else { 	// CPU is dead
				// Shows the alliance's enum value and its name.
				d[ sc.index - 1 ].text	= String.Format(	"{0}:{1} is dead"
														+	"                                                                                                               ",	// fill up to the end that some letters are overwritten
														( int )sc.AssignedAllianceName,
														OutDME.Alliance.AllianceName);
			}

		}

		public static PSOOutput Instance {
			get { return _instance; }
		}
	}
}
