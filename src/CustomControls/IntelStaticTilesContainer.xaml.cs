/*
 * Builds tile controls from parallel title and image lists and lays them out in a grid whose shape
 * depends on orientation. InitTiles appends tiles to Tiles. UpdateTilesGrid clears the grid,
 * rebuilds its rows and columns, places the tiles and then caps the grid's height from the
 * control's width. TileContainerSizeChanged reapplies that cap. IsPortrait must be set before
 * UpdateTilesGrid runs for the matching layout to be used.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using MetroIntelGenericUIFramework.Common;

namespace GfxUI.CustomControls
{
    public partial class IntelStaticTilesContainer : UserControl
    {
        public int TileCount { get; set; }

        public bool IsPortrait;

        public IntelStaticTilesContainer()
        {
            InitializeComponent();
            Tiles = new Collection<IntelTile>();
        }

        public Collection<IntelTile> Tiles { get; set; }

        /// <summary>
        /// Initiates tiles for application tile menu. Tiles are added to the grid layout in the correct container.
        /// </summary>
        /// <param name="tileTitles">List of the titles that should be shown on the tiles.</param>
        /// <param name="imagesForTiles">List of the images that should be shown on the tiles.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:")]
		public bool InitTiles(ObservableCollection<string> tileTitles, ObservableCollection<System.Windows.Media.Imaging.BitmapImage> imagesForTiles)
        {
            // imagesForTiles needs at least as many entries as tileTitles; any extra images are
            // ignored.
            for (int i = 0; i < tileTitles.Count; ++i)
            {
                IntelTile newTile = new IntelTile(tileTitles[i], imagesForTiles[i]);
                AutomationProperties.SetAutomationId(newTile, "Tile_" + i.ToString(System.Globalization.CultureInfo.CurrentCulture));
                // Tag holds the tile's index in the input lists, the same number used in its
                // automation id.
                newTile.Tag = i;

                Tiles.Add(newTile);
            }

            return true;
        }

        public void UpdateTilesGrid()
        {
            this.TileCanvas.Children.Clear();

            TileCount = Tiles.Count;
            int rows;
            int columns;

            if (IsPortrait)
            {
                // Portrait uses two rows of at least three columns, more when the tiles need them.
                rows = 2;
                // For example, 9 tiles give (9+1)/2 = 5 columns. 4 tiles give 2, which is raised
                // to 3, so the grid has 6 cells and two stay empty.
                columns = Math.Max(3, (TileCount + 1) / 2);
            }
            else
            {
                rows = 1;
                // Landscape uses one row with one column per tile, so zero tiles leave no columns.
                columns = TileCount;
            }
            try
            {
                this.TileCanvas.ColumnDefinitions.Clear();
                this.TileCanvas.RowDefinitions.Clear();

                //1. create new rows;
                for (int iRow = 0; iRow < rows; iRow++)
                {
                    this.TileCanvas.RowDefinitions.Add(new RowDefinition());
                }

                //2. Create new columns;
                for (int iColumn = 0; iColumn < columns; iColumn++)
                {
                    this.TileCanvas.ColumnDefinitions.Add(new ColumnDefinition());
                }

                //3. Add items to the grid;
                int iTile = 0;
                // Fills column by column: with 2 rows, tile 0 goes to (0,0), tile 1 to (1,0) and
                // tile 2 to (0,1).
                for (int iColumn = 0; iColumn < columns; iColumn++)
                {
                    for (int iRow = 0; iRow < rows; iRow++)
                    {
                        if (iTile < Tiles.Count)
                        {
                            Grid.SetRow(Tiles[iTile], iRow);
                            Grid.SetColumn(Tiles[iTile], iColumn);
                            this.TileCanvas.Children.Add(Tiles[iTile]);
                            iTile++;
                        }
                    }
                }
            }
            catch (Exception)
            {
                //empty
            }
            // Runs even when the layout step threw, so the height cap still follows the current
            // orientation.
            UpdateMaxHeight();
        }

        private void TileContainerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateMaxHeight();
        }
		
		private void UpdateMaxHeight()
        {
            if (IsPortrait)
            {
                // A width of 330 gives (300/2)*3 = 450; widths under 30 are clamped to 0.
                double maxHeight = ((this.ActualWidth - 30) / 2) * 3;
                this.TileCanvas.MaxHeight = maxHeight > 0 ? maxHeight : 0;
            }
            else
            {
                // A width of 300 gives (330/3)*2 = 220.
                this.TileCanvas.MaxHeight = ((this.ActualWidth + 30) / 3) * 2;
            }
        }
    }
}
