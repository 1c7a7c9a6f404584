/*
 * Turns the project's reading data into per-column plot values for a waveform view, and keeps the
 * subtitle lists sorted by start time. ChangeWorkAreaWidth sizes the three column buffers, and
 * Update refills them from project.reading starting at a given time. A width change discards the
 * previous plot until Update runs again. The list methods sort project.subtitle's lines, pictures
 * and motions by top_time, and ReorderPictures also clips each picture so it ends no later than
 * the next one starts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SoundNovelLiner
{
	public class WavePlotter
	{
		public ProjectManager project;
		public sbyte[] plot_min;
		public sbyte[] plot_max;
		public byte[] plot_exist;
		public uint plot_length;
		public WavePlotter( ProjectManager project, int width )
		{
			this.project = project;
			ChangeWorkAreaWidth( width );
		}
		public void ChangeWorkAreaWidth( int width )
		{
			plot_length = (uint)width;

			plot_min = new sbyte[ width ];
			plot_max = new sbyte[ width ];
			plot_exist = new byte[ width ];
		}
		public void Update( uint start_ms, float scale )
		{
			sbyte[] wave_data = project.reading.wave_data;
			byte[] exist_data = project.reading.exist_data;

			uint wave_id = start_ms;
			for ( uint i = 0; i < plot_length; i++ )
			{
				// A column collects every sample whose index times scale truncates to the same
				// value. With scale 0.5 and start 10, samples 10 and 11 both give 5 and fill
				// column 0, while sample 12 starts column 1. With scale 1 or more, each column
				// gets one sample.
				uint treat_ms = (uint)( wave_id * scale );

				sbyte min = SByte.MaxValue;
				sbyte max = SByte.MinValue;
				byte exist = 0;
				while ( treat_ms == (uint)( wave_id * scale ) )
				{
					if ( wave_id < project.GetReadingTime() )
					{
						// Samples are stored in pairs: the even entry feeds the column minimum and
						// the odd entry the maximum. The exist flags are ORed together.
						sbyte work = wave_data[ wave_id * 2 + 0];
						if ( work < min )
							min = work;

						work = wave_data[ wave_id * 2 + 1];
						if ( work > max )
							max = work;
						exist |= exist_data[ wave_id++ ];
					}
					else
					{
						// Columns past the reading time are drawn flat; a column that holds samples keeps them.
						if ( min > max )
						{
							min = 0;
							max = 0;
						}
						break;
					}
				}
				plot_min[ i ] = min;
				plot_max[ i ] = max;
				plot_exist[ i ] = exist;
			}
		}
		public void UpdateSubtitles( ListView view )
		{
			// The selection is restored by position after the rebuild, and only if that row still
			// exists.
			int index = ( view.SelectedItems.Count > 0 ) ? view.SelectedItems[0].Index : -1;
			view.SuspendLayout();
			view.Items.Clear();
			for ( int i = 0; i < project.subtitle.lines.Count; i++ )
			{
				object obj = project.subtitle.lines[i];
				ProjectManager.ProjectSubtitleLine line = (ProjectManager.ProjectSubtitleLine)obj;
				ListViewItem item = new ListViewItem(
					string.Format( "{0}", i + 1 ) );
				item.Tag = line;
				item.SubItems.Add( line.line );
				view.Items.Add( item );
			}
			if ( index >= 0 && index < view.Items.Count )
				view.Items[index].Selected = true;
			// A width of -1 sizes the text column to its longest item.
			view.Columns[1].Width = -1;
			view.ResumeLayout();
		}
		public class LineCompare : System.Collections.IComparer
		{
			int System.Collections.IComparer.Compare(Object src, Object dst)
			{
				ProjectManager.ProjectSubtitleLine src_ = (ProjectManager.ProjectSubtitleLine)src;
				ProjectManager.ProjectSubtitleLine dst_ = (ProjectManager.ProjectSubtitleLine)dst;
				return (int)( src_.top_time - dst_.top_time );
			}
		}
		public void ReorderLines()
		{
			project.subtitle.lines.Sort( new LineCompare() );
		}
		public class PictureCompare : System.Collections.IComparer
		{
			int System.Collections.IComparer.Compare(Object src, Object dst)
			{
				ProjectManager.ProjectSubtitlePicture src_ = (ProjectManager.ProjectSubtitlePicture)src;
				ProjectManager.ProjectSubtitlePicture dst_ = (ProjectManager.ProjectSubtitlePicture)dst;
				return (int)( src_.top_time - dst_.top_time );
			}
		}
		public void ReorderPictures()
		{
			project.subtitle.pictures.Sort( new PictureCompare() );
			uint end = project.GetReadingTime();
			// Walking backward, each picture's end is clipped to the next picture's start, and the
			// last one's end to the reading time. Pictures 0–5000 and 3000–9000 with reading time
			// 8000 become 0–3000 and 3000–8000.
			for ( int i = project.subtitle.pictures.Count - 1; i >= 0; i-- )
			{
				object obj = project.subtitle.pictures[i];
				ProjectManager.ProjectSubtitlePicture pic = (ProjectManager.ProjectSubtitlePicture)obj;
				if ( pic.end_time > end )
					pic.end_time = end;
				project.subtitle.pictures[i] = pic;
				end = pic.top_time;
			}
		}
		public class MotionCompare : System.Collections.IComparer
		{
			int System.Collections.IComparer.Compare(Object src, Object dst)
			{
				ProjectManager.ProjectSubtitleMotion src_ = (ProjectManager.ProjectSubtitleMotion)src;
				ProjectManager.ProjectSubtitleMotion dst_ = (ProjectManager.ProjectSubtitleMotion)dst;
				return (int)( src_.top_time - dst_.top_time );
			}
		}
		/// <summary>
		/// Returns where the element that was at index lands after the sort, found with IndexOf.
		/// </summary>
		public int ReorderMotions(int index)
		{
			// インデックスからオブジェクトを取得する
			object ordered = project.subtitle.motions[index];
			// モーションを時間順に変更
			project.subtitle.motions.Sort( new MotionCompare() );
			// 動かしたオブジェクトのインデックスを変更する
			return project.subtitle.motions.IndexOf(ordered);
		}
		public int GetMotionIndex(ProjectManager.ProjectSubtitleMotion motion)
		{
			for ( int i = 0; i < project.subtitle.motions.Count; i++ )
			{
				// Returns the index of the first equal motion, or -1 if there is none.
				if ( project.subtitle.motions[i].Equals( motion ) )
					return i;
			}
			return -1;
		}
	}
}
