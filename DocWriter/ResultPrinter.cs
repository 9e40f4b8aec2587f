using System.Collections.Generic;
using System.Linq;
using System;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.DocumentObjectModel.Shapes.Charts;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using Util;

namespace DocWriter
{
	/// <summary>
	/// Writes the results chapter into the last section of a MigraDoc document. It holds per-run
	/// state (current document, reaction flags), so each call to PrintResults overwrites what the
	/// previous call set.
	/// </summary>
	class ResultPrinter
	{
		CentralDataManager.DataManager dataManager = CentralDataManager.DataManager.Instance;
		Document currentDocument;

		/// <summary>
		/// Whether reaction tables are printed: set when a supported node or edge exists, cleared
		/// again when printReactions is off.
		/// </summary>
		bool nodesWithReactionsExist, edgesWithReactionsExist;

		/// <summary>
		/// Prints the results of the Nodes and Edges after the calculation.
		/// </summary>
		public void PrintResults(Document document, bool printReactions, bool printEdgeCharts, bool printBeamCharts, bool printFullResults)
		{
			currentDocument = document;

			CentralDataManager.DataInput input = dataManager.Input;

			// These checks must run before the per-load-case loops, because the loops use the
			// flags to decide whether a heading is printed at all.
			CheckIfNodereactionsExist();
			CheckIfEdgereactionsExist();
			if (!printReactions)
			{
				nodesWithReactionsExist = edgesWithReactionsExist = false;
			}

			TocHelper.AddTocElement(document.LastSection, "Ergebnisse der Bemessung", "Results", HeadingLevel.Heading1);
			PrintResultsIntro();

			// Reactions for every Lastfall and Lastfallkombination
			foreach (DataModel.Lastfall lf in input.Lastfälle)
			{
				// The printBeamCharts flag is passed along but never read by the called methods.
				PrintLastfallReactions(lf, printEdgeCharts, printBeamCharts);
			}
			foreach (DataModel.LastfallKombination lfk in input.LastfallKombinationen)
			{
				PrintLFKReactions(lfk, printEdgeCharts, printBeamCharts);
			}

			if (printFullResults)
			{
				PrintFullResults();
			}
		}

		/// <summary>
		/// Prints documentation about the calculation method.
		/// </summary>
		private void PrintResultsIntro()
		{
			TocHelper.AddTocElement(currentDocument.LastSection, "Angaben zur Bemessung", "BemessungsAngaben", HeadingLevel.Heading2);

			Paragraph secondParagraph; 

			if (CentralDataManager.DataManager.Instance.Input.CurrentNorm.Type == NormType.DIN)
			{
				secondParagraph = currentDocument.LastSection.AddParagraph("Die Bemessung erfolgt nach EC2 + NAD (DIN EN 1992:2015). ");
			}
			else if (CentralDataManager.DataManager.Instance.Input.CurrentNorm.Type == NormType.ÖNORM)
			{
				secondParagraph = currentDocument.LastSection.AddParagraph("Die Bemessung erfolgt nach EC2 + NAÖ (ÖNORM B 1992:2018). ");
			}
			else
			{
				secondParagraph = currentDocument.LastSection.AddParagraph("Die Bemessung erfolgt nach EC2 (Grundfassung / EN 1992:2014). ");
			}

			if (!dataManager.Input.VerwendeMindestbewehrung)
			{
				secondParagraph.AddText("Mindestbewehrung nach (9.6.2) wird nicht berücksichtigt.");
			}
			else if (CentralDataManager.DataManager.Instance.Input.CurrentNorm.Type == NormType.DIN)
			{
				secondParagraph.AddText($"Es wird die vertikale Mindestbewehrung nach (9.6.2) für den allgemeinen Fall ohne Überprüfung des Schlankheitskriteriums lambda_lim berücksichtigt. Die horizontale Mindestbewehrung beträgt {CentralDataManager.DataManager.Instance.Input.AsMinXFaktor} der Vertikalbewehrung");
			}
			else if(CentralDataManager.DataManager.Instance.Input.CurrentNorm.Type == NormType.ÖNORM)
			{
				secondParagraph.AddText($"Es wird die vertikale Mindestbewehrung nach (9.6.2) mit 2 % der Querschnittsfläche berücksichtigt. Die horizontale Mindestbewehrung beträgt {CentralDataManager.DataManager.Instance.Input.AsMinXFaktor} der Vertikalbewehrung.");
			}

			currentDocument.LastSection.AddParagraph("Betonstahl BSt500, fyk = 500 N/mm², ftk=525 N/mm², εsu = 25 ‰, Es = 200.000 N/mm².");
			currentDocument.LastSection.AddParagraph("Material- und Geometrieeigenschaften der einzelnen Flächen:");

			// Table with Material- and Geometry-Properties of the SurfaceModels

			var surfaceTable = TableFactory.CreateTable(new ColumnDefinition[]
			{
				new ColumnDefinition("Fläche Nummer", 20),
				new ColumnDefinition("Beton", 20),
				new ColumnDefinition("Flächendicke\n[cm]", 30),
				new ColumnDefinition("d (unten,x)\n[cm]", 20),
				new ColumnDefinition("d (unten,y)\n[cm]", 20),
				new ColumnDefinition("d (oben,x)\n[cm]", 20),
				new ColumnDefinition("d (oben,y)\n[cm]", 20),
			});

			foreach (DataModel.SurfaceModel surfaceModel in dataManager.Input.UserSurfaces)
			{
				TableFactory.AddDataRow(surfaceTable, new string[]
				{
					surfaceModel.ID.ToString(),
					surfaceModel.CustomConcreteSettings.ConcreteClass,
					surfaceModel.CustomConcreteSettings.Thickness.ToString("N2"),
					surfaceModel.CustomConcreteSettings.d_x_u.ToString("N2"),
					surfaceModel.CustomConcreteSettings.d_y_u.ToString("N2"),
					surfaceModel.CustomConcreteSettings.d_x_o.ToString("N2"),
					surfaceModel.CustomConcreteSettings.d_y_o.ToString("N2"),
				});
			}

			currentDocument.LastSection.Add(surfaceTable);
		}

		/// <summary>
		/// Prints all results of a LFK (LFK specific forces, LFK specific images, etc).
		/// </summary>
		/// <param name="lfk">The LFK</param>
		private void PrintLFKReactions(DataModel.LastfallKombination lfk, bool printReactionCharts, bool printBeamCharts)
		{
			// Compares by reference against the stored SelectedLastfallLFK, so only images tied to
			// this exact combination instance are counted.
			int imgCounter = ImageHandler.DocumentImages.Where(img => (img.ImageType == DocImageType.ResultImage || img.ImageType == DocImageType.SupportResults) && img.SelectedLastfallLFK == lfk).Count();
			// A combination gets a heading if it has images or if reaction tables are printed for a
			// support anywhere in the model. The sub-methods then print only the parts that apply.
			if (imgCounter > 0 || nodesWithReactionsExist || edgesWithReactionsExist)
			{
				TocHelper.AddTocElement(currentDocument.LastSection, "Lastfallkombination " + lfk.Name, $"Results LFK {lfk.ID}", HeadingLevel.Heading2);
				if (nodesWithReactionsExist)
					PrintNodeReactions(lfk);
				if (edgesWithReactionsExist)
					PrintEdgeReactions(lfk, printReactionCharts);
				PrintLastfallImages(lfk);
			}
		}

		private void PrintLastfallReactions(DataModel.Lastfall lastfall, bool printReactionCharts, bool printBeamCharts)
		{
			int imgCounter = ImageHandler.DocumentImages.Where(img => (img.ImageType == DocImageType.ResultImage || img.ImageType == DocImageType.SupportResults) && img.SelectedLastfallLFK == lastfall).Count();
			if (imgCounter > 0 || nodesWithReactionsExist || edgesWithReactionsExist)
			{
				TocHelper.AddTocElement(currentDocument.LastSection, "Lastfall " + lastfall.Name, $"Results Lastfall {lastfall.ID}", HeadingLevel.Heading2);
				if (nodesWithReactionsExist)
					PrintNodeReactions(lastfall);
				if (edgesWithReactionsExist)
					PrintEdgeReactions(lastfall, printReactionCharts);
				PrintLastfallImages(lastfall);
			}
		}

		/// <summary>
		/// Prints all DocImages of a Lastfall or LFK.
		/// </summary>
		/// <param name="lastfallOrLfk"></param>
		private void PrintLastfallImages(object lastfallOrLfk)
		{
			// == compares references here, as in the filter used when the heading decision was
			// made.
			IEnumerable<DocImage> lfImages = ImageHandler.DocumentImages.Where(img => (img.ImageType == DocImageType.ResultImage || img.ImageType == DocImageType.SupportResults) && img.SelectedLastfallLFK == lastfallOrLfk);
			// No images => return
			if (lfImages.Count() == 0)
			{
				return;
			}

			// Otherwise insert into last Section
			currentDocument.LastSection.AddPageBreak();
			if (lastfallOrLfk is DataModel.Lastfall)
			{
				TocHelper.AddTocElement(currentDocument.LastSection, "Bilder", $"Results Lastfall {(lastfallOrLfk as DataModel.Lastfall).ID} Grafiken", HeadingLevel.Heading3);
			}
			else
			{
				TocHelper.AddTocElement(currentDocument.LastSection, "Bilder", $"Results LFK {(lastfallOrLfk as DataModel.LastfallKombination).ID} Grafiken", HeadingLevel.Heading3);
			}
			

			foreach (DocImage img in lfImages)
			{
				// Insert Image
				Image image = currentDocument.LastSection.AddImage(ImageSource.FromBinary(Guid.NewGuid().ToString(), () => img.ImageByteArray));

				// If the image has more width than heigt, scale by width, else by height
				if (img.UserDefinedImageRegion.Width / img.UserDefinedImageRegion.Height >= (16.0 / 18))
				{
					image.Width = "16cm";
				}
				else
				{
					image.Height = "18cm";
				}
				image.LockAspectRatio = true;

				// Insert Legende
				if (img.LegendByteArray != null)
				{
					Image legend = currentDocument.LastSection.AddImage(ImageSource.FromBinary(Guid.NewGuid().ToString(), () => img.LegendByteArray));
					// The legend sits below the image and is half its width.
					legend.Top = ShapePosition.Bottom;
					legend.Width = "8cm";
					legend.LockAspectRatio = true;
				}


				// Insert Caption
				currentDocument.LastSection.AddParagraph($"Bild {OblatoDocWriter.ImageCounter++}: {img.ImageDescriptionString}", "Caption");
			}
		}

		/// <summary>
		/// Checks whether any node has a bearing or a spring.
		/// </summary>
		private void CheckIfNodereactionsExist()
		{
			foreach (DataModel.NodeModel node in CentralDataManager.DataManager.Instance.Input.UserNodes)
			{
				if (node.HasBearing || node.HasSpring)
				{
					nodesWithReactionsExist = true;
					return;
				}
			}
			return;
		}

		private void CheckIfEdgereactionsExist()
		{
			foreach (DataModel.EdgeModel edge in CentralDataManager.DataManager.Instance.Input.UserEdges)
			{
				if (edge.HasBearing || edge.HasBeamOrSpring)
				{
					edgesWithReactionsExist = true;
					return;
				}
			}
			return;
		}

		/// <summary>
		/// Prints the NodeReactions.
		/// </summary>
		/// <param name="lastfallOrLFK">The Lastfall or LFK instance for which the Nodereactions should be printed.</param>
		private void PrintNodeReactions(object lastfallOrLFK)
		{
			CentralDataManager.DataInput input = CentralDataManager.DataManager.Instance.Input;

			CentralDataManager.OOFEMResultNew result;
			if (lastfallOrLFK is DataModel.Lastfall)
			{
				result = CentralDataManager.DataManager.Instance.Output.LastfallErgebnisse[lastfallOrLFK as DataModel.Lastfall].OOFEMResult;
			}
			else
			{
				result = CentralDataManager.DataManager.Instance.Output.LFKErgebnisse[lastfallOrLFK as DataModel.LastfallKombination].OOFEMResult;
			}

			Table table = TableFactory.CreateTable(new ColumnDefinition[]
				{
				new ColumnDefinition("Punkt Nummer", 40),
				new ColumnDefinition( "Fx [kN]", 30),
				new ColumnDefinition( "Fz [kN]", 30)
				});

			// The table is built before we know whether it is needed, and it is added only if at
			// least one supported node was found.
			bool atLeastOneBearingOrSpringFound = false; // Indicates if the table needs to be printed

			foreach (DataModel.NodeModel node in input.UserNodes)
			{
				if (node.HasBearing || node.HasSpring)
				{
					atLeastOneBearingOrSpringFound = true;
					// Throws if the solver result has no entry for this node's vertex.
					CentralDataManager.OOFEMNodeResult nodeResult = result.NodeResults[node.TriVertex.ID + 1];
					bool H = false; // Horizontal Bearing
					bool V = false; // Vertical Bearing

					if (node.HasBearing)
					{
						H = node.CurrentLager.Dx;
						V = node.CurrentLager.Dz;

					} else if (node.HasSpring) {
						H = node.Spring.StiffnessFx != 0.0;
						V = node.Spring.StiffnessFz != 0.0;
					}

					

					// Reactions are multiplied by 1000 before printing under a kN header. The H
					// column shows Dof1 (x) and the V column shows Dof2 (z). An axis without support
					// gets an empty cell.
					TableFactory.AddDataRow(table, new string[] { node.ID.ToString(), H ? (nodeResult.Dof1.Reaction * 1000).ToString("N2") : "", V ? (nodeResult.Dof2.Reaction * 1000).ToString("N2") : ""});
				}
			}

			// Print only if there are bearings
			if (atLeastOneBearingOrSpringFound)
			{
				if (lastfallOrLFK is DataModel.Lastfall)
				{
					TocHelper.AddTocElement(currentDocument.LastSection, "Punktlager", $"Results Auflager Punkt Lastfall {(lastfallOrLFK as DataModel.Lastfall).ID}", HeadingLevel.Heading3);
				}
				else
				{
					TocHelper.AddTocElement(currentDocument.LastSection, "Punktlager", $"Results Auflager Punkt LFK {(lastfallOrLFK as DataModel.LastfallKombination).ID}", HeadingLevel.Heading3);
				}
				currentDocument.LastSection.Add(table);
			}
		}

		/// <summary>
		/// Prints the Reactions for all edges that have BearingV or H.
		/// </summary>
		/// <param name="lastfallOrLfk"></param>
		private void PrintEdgeReactions(object lastfallOrLfk, bool printReactionCharts)
		{
			// First check if line reactions exist. Dont print sucjeader if there are no line reactions
			bool atLeastOneBearingOrSpringFound = false;
			foreach (DataModel.EdgeModel edge in CentralDataManager.DataManager.Instance.Input.UserEdges)
			{
				// Unfortunatelly the right place for this is here, and not after adding the tables. The reason is, that if improperly defined springs are present somewhere,
				// The code went into the "if atLeastOneFound" part, but didnt print any tables at all. This leads to the subheader being printed, but no results below
				// renditioning this subheading a mistake
				if (edge.HasBearing || ((edge.HasBeamOrSpring && edge.BeamOrSpring is DataModel.SpringModel)))
				{
					atLeastOneBearingOrSpringFound = true;
					break;
				}
			}
			// If no Bearing is found, there cant be any line reactions, so no subheder has to be printed
			if (!atLeastOneBearingOrSpringFound)
			{
				return;
			}


			if (lastfallOrLfk is DataModel.Lastfall)
			{
				TocHelper.AddTocElement(currentDocument.LastSection, "Linienlager", $"Results Auflager Linie Lastfall {(lastfallOrLfk as DataModel.Lastfall).ID}", HeadingLevel.Heading3);
			}
			else
			{
				TocHelper.AddTocElement(currentDocument.LastSection, "Linienlager", $"Results Auflager Linie LFK {(lastfallOrLfk as DataModel.LastfallKombination).ID}", HeadingLevel.Heading3);
			}

			// X is always printed before Z. Each call prints nothing if no edge is supported in
			// that axis.
			PrintEdgeReactionTable(lastfallOrLfk, AxisType.X, printReactionCharts);
			PrintEdgeReactionTable(lastfallOrLfk, AxisType.Z, printReactionCharts);
		}

		/// <summary>
		/// Prints the reactions in table and charts fora specific axis. Called 2 times, for x and z axis
		/// </summary>
		/// <param name="lastfallOrLFK"></param>
		/// <param name="axis"></param>
		private void PrintEdgeReactionTable(object lastfallOrLFK, AxisType axis, bool printReactionCharts)
		{
			CentralDataManager.DataInput input = CentralDataManager.DataManager.Instance.Input;

			Table table = TableFactory.CreateTable(new ColumnDefinition[]
				{
				new ColumnDefinition("Linie Nummer", 40),
				new ColumnDefinition("Länge [m]", 30),
				new ColumnDefinition("Max [kN/m]", 30),
				new ColumnDefinition("Min [kN/m]", 30),
				new ColumnDefinition("Durchschnitt [kN/m]", 30)
				});

			bool consideredAnEdge = false;
			Dictionary<DataModel.EdgeModel, List<double>> Reactions = new Dictionary<DataModel.EdgeModel, List<double>>();

			foreach (DataModel.EdgeModel edge in input.UserEdges)
			{
				bool H = false, V = false;
				if (edge.HasBearing)
				{
					H = edge.CurrentLager.Dx;
					V = edge.CurrentLager.Dz;
				}
				else if (edge.HasBeamOrSpring && edge.BeamOrSpring is DataModel.SpringModel)
				{
					DataModel.SpringModel spring = edge.BeamOrSpring as DataModel.SpringModel;
					H = spring.StiffnessFx != 0.0;
					V = spring.StiffnessFz != 0.0;

				}

				// An edge that is supported in only one direction appears only in that axis's
				// table.
				if ((H && axis == AxisType.X) || (V && axis == AxisType.Z))
				{
					consideredAnEdge = true;
					Dictionary<int, double> reactionDictionary;
					if (lastfallOrLFK is DataModel.Lastfall)
					{
						reactionDictionary = CentralDataManager.CDUtil.GetReactionsForEdge(edge, lastfallOrLFK as DataModel.Lastfall, axis);
					}
					else
					{
						reactionDictionary = CentralDataManager.CDUtil.GetReactionsForEdge(edge, lastfallOrLFK as DataModel.LastfallKombination, axis);
					}
					List<double> reactionList = reactionDictionary.Values.ToList();
					// Dictionary.Add throws on a duplicate key, so this relies on UserEdges
					// holding each edge only once.
					Reactions.Add(edge, reactionList);

					TableFactory.AddDataRow(table, new string[]
						{
						edge.ID.ToString(),
						edge.Length.ToString("N2"),
						reactionList.Max().ToString("N2"),
						reactionList.Min().ToString("N2"),
						GetAverageForLineReactions(reactionList).ToString("N2"),
						});
				}
			}

			if (consideredAnEdge)
			{
				currentDocument.LastSection.AddParagraph("Richtung: " + axis.ToString());
				currentDocument.LastSection.Add(table);

				if (printReactionCharts)
				{
					currentDocument.LastSection.AddParagraph();
					foreach (KeyValuePair<DataModel.EdgeModel, List<double>>  pair in Reactions)
					{
						PrintEdgeReactionChart(pair.Key, pair.Value);
					}
				}
			}
		}

		/// <summary>
		/// Returns the average value of a list of reactions along a line. Thereby the first and last value are weighted half, as each stands for half an interval.
		/// Returns 0 if there are not found any reactions along the line.
		/// </summary>
		/// <returns></returns>
		private double GetAverageForLineReactions(List<double> values)
		{
			double weightedSum = 0;
			int counter = 0;
			foreach (double value in values)
			{
				if (counter == 0 || counter == values.Count - 1)
				{
					weightedSum += value / 2;
				}
				else
				{
					weightedSum += value;
				}
				counter++;
			}
			// Divides by the number of intervals, which the weights add up to.
			return Math.Round(weightedSum / (values.Count - 1), 2);
		}

		/// <summary>
		/// Prints a Chart containing the reactions along a line.
		/// </summary>
		/// <param name="edge"></param>
		private void PrintEdgeReactionChart(DataModel.EdgeModel edge, List<double> reactionValues)
		{
			Chart chart = new Chart(ChartType.Line);
			chart.Left = 0;
			chart.Width = Unit.FromCentimeter(16);
			chart.Height = Unit.FromCentimeter(6);
			chart.DisplayBlanksAs = BlankType.NotPlotted;
			// Two series share the same data: an invisible column series that only carries the
			// value labels, and a line series that draws the curve.
			Series series = chart.SeriesCollection.AddSeries();
			Series lineSeries = chart.SeriesCollection.AddSeries();
			lineSeries.ChartType = ChartType.Line;
			lineSeries.MarkerSize = "1mm";
			series.ChartType = ChartType.Column2D;
			FillFormat fillFormat = new FillFormat();
			fillFormat.Color = Colors.Transparent;
			LineFormat lineFormat = new LineFormat();
			lineFormat.Color = Colors.Transparent;
			series.LineFormat = lineFormat;
			series.FillFormat = fillFormat;
			XSeries xSeries = chart.XValues.AddXSeries();

			// The values are taken as evenly spaced from the start node to the end node. A single
			// value divides by zero here and gives infinity.
			double lengthOfElement = edge.Length / (reactionValues.Count - 1);
			double x = 0;

			// First element is x = 0, last element x = edge.Length
			int labelStep = (int)Math.Ceiling(reactionValues.Count / 12.0);
			for (int i = 0; i < reactionValues.Count; i++)
			{
				series.Add(reactionValues[i]);
				lineSeries.Add(reactionValues[i]);
				if (i == 0)
				{
					xSeries.Add("x = 0m");
				}
				else if (i % labelStep == 0 || i == reactionValues.Count - 1)
				{
					// The label is the raw distance in metres. Only the first label carries the "x
					// = ...m" text.
					xSeries.Add(Math.Round(x, 2).ToString());
				}
				else
				{
					xSeries.Add("");
				}
				x += lengthOfElement;
			}

			// Show reactionvalue as label in chart
			series.HasDataLabel = true;
			series.DataLabel.Type = DataLabelType.Value;
			series.DataLabel.Position = DataLabelPosition.OutsideEnd;
			series.DataLabel.Font.Color = Colors.Black;
			series.DataLabel.Format = "0.00";

			// X-Axis
			chart.XAxis.MajorTickMark = TickMarkType.Outside;
			chart.XAxis.Title.Caption = $"Auflagerreaktionen für Linie Nr. {edge.ID}.  Startpunkt: {edge.StartNode.ID}.  Endpunkt: {edge.EndNode.ID}";
			// Y-Axis
			chart.YAxis.MajorTickMark = TickMarkType.Outside;
			chart.YAxis.HasMajorGridlines = true;
			chart.YAxis.MajorGridlines.LineFormat.Color = Colors.LightGray;
			chart.YAxis.MajorGridlines.LineFormat.Width = 0.5;
			chart.YAxis.Title.Caption = "[kN/m]";
			chart.YAxis.Title.Orientation = 90;
			chart.YAxis.Title.VerticalAlignment = VerticalAlignment.Center;

			// Misc.
			chart.PlotArea.LineFormat.Color = Colors.LightGray;
			chart.PlotArea.LineFormat.Width = 0.5;

			currentDocument.LastSection.Add(chart);

			// Add 2 empty lines
			currentDocument.LastSection.AddParagraph();
			currentDocument.LastSection.AddParagraph();
		}

		/// <summary>
		/// Prints the results of all Lastfalle and Lastfallkombinationen in Table forms.
		/// </summary>
		private void PrintFullResults()
		{
			TocHelper.AddTocElement(currentDocument.LastSection, "Ausgabe aller Schnittgrößen", "FullResults", HeadingLevel.Heading1);

			foreach (DataModel.Lastfall lastfall in dataManager.Input.Lastfälle)
			{
				PrintFullLfResults(lastfall);
			}

			foreach (DataModel.LastfallKombination lfk in dataManager.Input.LastfallKombinationen)
			{
				PrintFullLfkResults(lfk);
			}
		}

		/// <summary>
		/// Prints the results of a Lastfall in table form.
		/// </summary>
		/// <param name="lastfall"></param>
		private void PrintFullLfResults(DataModel.Lastfall lastfall)
		{
			TocHelper.AddTocElement(currentDocument.LastSection, $"Lastfall {lastfall.ID}: {lastfall.Name}", $"FullResults-LF-{lastfall.ID}", HeadingLevel.Heading2);
			CentralDataManager.LastfallResult result = dataManager.Output.LastfallErgebnisse[lastfall];

			Table table = TableFactory.CreateTable(new ColumnDefinition[]
				{
					new ColumnDefinition("Element\nNummer", 21),
					new ColumnDefinition( "mxx\n[kNm/m]", 18),
					new ColumnDefinition( "mxy\n[kNm/m]", 18),
					new ColumnDefinition( "myy\n[kNm/m]", 18),
					new ColumnDefinition( "m1\n[kNm/m]", 17),
					new ColumnDefinition( "m2\n[kNm/m]", 17),
					new ColumnDefinition( "vx\n[kN/m]", 17),
					new ColumnDefinition( "vy\n[kN/m]", 17),
					new ColumnDefinition( "v1\n[kN/m]", 17)
				});

			// Rows follow the enumeration order of the ElementResults dictionary, not a sorted
			// element order.
			foreach (CentralDataManager.OOFEMElementResult eleResult in result.OOFEMResult.ElementResults.Values)
			{
				TableFactory.AddDataRow(table, new string[]
					{
						eleResult.ID.ToString(),
						eleResult.mxx.ToString("N2"),
						eleResult.mxy.ToString("N2"),
						eleResult.myy.ToString("N2"),
						eleResult.m1.ToString("N2"),
						eleResult.m2.ToString("N2"),
						eleResult.vx.ToString("N2"),
						eleResult.vy.ToString("N2"),
						eleResult.v1.ToString("N2")
					});
			}

			currentDocument.LastSection.Add(table);
		}

		/// <summary>
		/// Prints the results of an LFK in table form.
		/// </summary>
		/// <param name="lfk"></param>
		private void PrintFullLfkResults(DataModel.LastfallKombination lfk)
		{
			TocHelper.AddTocElement(currentDocument.LastSection, $"Lastfallkombination {lfk.ID}: {lfk.Name}", $"FullResults-LFK-{lfk.ID}", HeadingLevel.Heading2);
			CentralDataManager.LFKResult result = dataManager.Output.LFKErgebnisse[lfk];

			Table table = TableFactory.CreateTable(new ColumnDefinition[]
			{
				new ColumnDefinition("Element\nNummer", 21),
				new ColumnDefinition("mxx\n[kNm/m]", 18),
				new ColumnDefinition("mxy\n[kNm/m]", 18),
				new ColumnDefinition("myy\n[kNm/m]", 18),
				new ColumnDefinition("m1\n[kNm/m]", 17),
				new ColumnDefinition("m2\n[kNm/m]", 17),
				new ColumnDefinition("vx\n[kN/m]", 17),
				new ColumnDefinition("vy\n[kN/m]", 17),
				new ColumnDefinition("v1\n[kN/m]", 17)
			});

			foreach (CentralDataManager.OOFEMElementResult eleResult in result.OOFEMResult.ElementResults.Values)
			{
				TableFactory.AddDataRow(table, new string[]
					{
						eleResult.ID.ToString(),
						eleResult.mxx.ToString("N2"),
						eleResult.mxy.ToString("N2"),
						eleResult.myy.ToString("N2"),
						eleResult.m1.ToString("N2"),
						eleResult.m2.ToString("N2"),
						eleResult.vx.ToString("N2"),
						eleResult.vy.ToString("N2"),
						eleResult.v1.ToString("N2")
					});
			}

			// This table is built by hand instead of through TableFactory, because its headers
			// need subscript runs that a plain header string cannot hold.
			Table reinforcementTable = new Table();
			reinforcementTable.Borders.Width = 0.5;

			Column column = reinforcementTable.AddColumn(Unit.FromMillimeter(24));
			column.Format.Alignment = ParagraphAlignment.Center;

			column = reinforcementTable.AddColumn(Unit.FromMillimeter(34));
			column.Format.Alignment = ParagraphAlignment.Center;

			column = reinforcementTable.AddColumn(Unit.FromMillimeter(34));
			column.Format.Alignment = ParagraphAlignment.Center;

			column = reinforcementTable.AddColumn(Unit.FromMillimeter(34));
			column.Format.Alignment = ParagraphAlignment.Center;

			column = reinforcementTable.AddColumn(Unit.FromMillimeter(34));
			column.Format.Alignment = ParagraphAlignment.Center;


			Row headerRow = reinforcementTable.AddRow();
			headerRow.HeadingFormat = true;
			headerRow.VerticalAlignment = VerticalAlignment.Center;

			Paragraph Cell1Paragraph = headerRow.Cells[0].AddParagraph();
			Cell1Paragraph.AddFormattedText("Element\nNummer");
			Cell1Paragraph.Style = "TableCellCenterAlign";
			Paragraph Cell2Paragraph = headerRow.Cells[1].AddParagraph();
			Cell2Paragraph.AddFormattedText("a");
			Cell2Paragraph.AddFormattedText("s,x,u").Subscript = true;
			Cell2Paragraph.AddFormattedText("\n[cm²/m]");
			Cell2Paragraph.Style = "TableCellCenterAlign";
			Paragraph Cell3Paragraph = headerRow.Cells[2].AddParagraph();
			Cell3Paragraph.AddFormattedText("a");
			Cell3Paragraph.AddFormattedText("s,x,o").Subscript = true;
			Cell3Paragraph.AddFormattedText("\n[cm²/m]");
			Cell3Paragraph.Style = "TableCellCenterAlign";
			Paragraph Cell4Paragraph = headerRow.Cells[3].AddParagraph();
			Cell4Paragraph.AddFormattedText("a");
			Cell4Paragraph.AddFormattedText("s,y,u").Subscript = true;
			Cell4Paragraph.AddFormattedText("\n[cm²/m]");
			Cell4Paragraph.Style = "TableCellCenterAlign";
			Paragraph Cell5Paragraph = headerRow.Cells[4].AddParagraph();
			Cell5Paragraph.AddFormattedText("a");
			Cell5Paragraph.AddFormattedText("s,y,o").Subscript = true;
			Cell5Paragraph.AddFormattedText("\n[cm²/m]");
			Cell5Paragraph.Style = "TableCellCenterAlign";

			// Reinforcement rows are printed only for combinations and come from FEResult, not
			// from the OOFEM results.
			foreach (KeyValuePair<int, CentralDataManager.FEElementResult> pair in result.FEResult.FEElementResults)
			{
				TableFactory.AddDataRow(reinforcementTable, new string[]
					{
						pair.Key.ToString(),
						pair.Value.As_u_x_zug.ToString("N2"),
						pair.Value.As_o_x_zug.ToString("N2"),
						pair.Value.As_u_y_zug.ToString("N2"),
						pair.Value.As_o_y_zug.ToString("N2"),
					});
			}

			// The force table is added before the reinforcement table.
			currentDocument.LastSection.Add(table);

			currentDocument.LastSection.Add(reinforcementTable);
		}
	}
}
